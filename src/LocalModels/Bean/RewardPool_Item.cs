//奖励池
namespace LocalModels.Bean
{
	/// <summary>
	/// RewardPool_Item 表的一行
	/// </summary>
	public class RewardPool_Item : LocalBean
	{
		/// <summary>
		/// 行Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 物品Id
		/// </summary>
		public int ItemId;

		/// <summary>
		/// 物品数量
		/// </summary>
		public int ItemNum;

		/// <summary>
		/// 抽取权重
		/// </summary>
		public int Weight;
	}
}
