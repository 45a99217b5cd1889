//章节小节
namespace LocalModels.Bean
{
	/// <summary>
	/// ChapterGame_Item 表的一行
	/// </summary>
	public class ChapterGame_Item : LocalBean
	{
		/// <summary>
		/// 小节Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 找不同关卡（Level 表Id）
		/// </summary>
		public int ChapteLevelID;

		/// <summary>
		/// 消耗体力
		/// </summary>
		public int EnergyUse;

		/// <summary>
		/// 开场剧情开始时是否打开遮罩（1 是）
		/// </summary>
		public int FrontOpenF;

		/// <summary>
		/// 开场剧情开始时遮罩中心（人物点下标）
		/// </summary>
		public int FrontPositionF;

		/// <summary>
		/// 结束剧情开始时是否打开遮罩
		/// </summary>
		public int BackOpenF;

		/// <summary>
		/// 结束剧情开始时遮罩中心
		/// </summary>
		public int BackPositionF;

		/// <summary>
		/// 开场剧情结束时是否关闭遮罩
		/// </summary>
		public int FrontOpenB;

		/// <summary>
		/// 开场剧情结束时遮罩中心
		/// </summary>
		public int FrontPositionB;

		/// <summary>
		/// 结束剧情结束时是否关闭遮罩
		/// </summary>
		public int BackOpenB;

		/// <summary>
		/// 结束剧情结束时遮罩中心
		/// </summary>
		public int BackPositionB;

		/// <summary>
		/// 开场剧情（Opera 表Id，逗号分隔）
		/// </summary>
		public string OperaFront;

		/// <summary>
		/// 结束剧情（Opera 表Id，逗号分隔）
		/// </summary>
		public string OperaBack;

		/// <summary>
		/// 过关奖励物品Id（逗号分隔）
		/// </summary>
		public string RewardID;

		/// <summary>
		/// 过关奖励数量（与物品Id一一对应）
		/// </summary>
		public string RewardNum;
	}
}
