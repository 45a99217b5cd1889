//七日签到
namespace LocalModels.Bean
{
	/// <summary>
	/// Sign_Item 表的一行
	/// </summary>
	public class Sign_Item : LocalBean
	{
		/// <summary>
		/// 第几天（1 到 7）
		/// </summary>
		public int ID;

		/// <summary>
		/// 奖励名
		/// </summary>
		public string Name;

		/// <summary>
		/// 奖励物品Id
		/// </summary>
		public int RewardType;

		/// <summary>
		/// 奖励数量
		/// </summary>
		public int RewardValue;
	}
}
