//礼包
namespace LocalModels.Bean
{
	/// <summary>
	/// Package_Item 表的一行
	/// </summary>
	public class Package_Item : LocalBean
	{
		/// <summary>
		/// 礼包Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 内容物品Id（逗号分隔）
		/// </summary>
		public string RewardID;

		/// <summary>
		/// 内容数量（与物品Id一一对应）
		/// </summary>
		public string RewardNum;
	}
}
