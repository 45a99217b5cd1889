//排位奖励
namespace LocalModels.Bean
{
	/// <summary>
	/// RankReward_Item 表的一行
	/// </summary>
	public class RankReward_Item : LocalBean
	{
		/// <summary>
		/// 奖励Id，从 1 开始连续
		/// </summary>
		public int ID;

		/// <summary>
		/// 达到的段位（Segment 表Id）
		/// </summary>
		public int Segment;

		/// <summary>
		/// 奖励物品Id（逗号分隔）
		/// </summary>
		public string RewardID;

		/// <summary>
		/// 奖励数量（与物品Id一一对应）
		/// </summary>
		public string RewardNum;
	}
}
