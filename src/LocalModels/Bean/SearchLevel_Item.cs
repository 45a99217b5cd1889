//寻物关卡
namespace LocalModels.Bean
{
	/// <summary>
	/// SearchLevel_Item 表的一行
	/// </summary>
	public class SearchLevel_Item : LocalBean
	{
		/// <summary>
		/// 行Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 章节Id（查询主键，同一章节多行）
		/// </summary>
		public int ChapterID;

		/// <summary>
		/// 难度等级，从 1 开始连续
		/// </summary>
		public int Difficult;

		/// <summary>
		/// 难度名称
		/// </summary>
		public string DifficultName;

		/// <summary>
		/// 升到下一难度所需经验
		/// </summary>
		public int LevelUpExp;

		/// <summary>
		/// 胜利获得的经验
		/// </summary>
		public int AddExp;

		/// <summary>
		/// 显示的元素数量（Range 表Id）
		/// </summary>
		public int ElementTotal;

		/// <summary>
		/// 需要找的元素数量（Range 表Id）
		/// </summary>
		public int SearchCount;

		/// <summary>
		/// 元素级别（SearchGrade，逗号分隔）
		/// </summary>
		public string DistributionGrade;

		/// <summary>
		/// 各级别的数量（Range 表Id，与级别一一对应）
		/// </summary>
		public string DistributionRange;

		/// <summary>
		/// 关卡预制体名
		/// </summary>
		public string PrefabName;

		/// <summary>
		/// 限时（秒）
		/// </summary>
		public int Time;

		/// <summary>
		/// 胜利奖励物品Id（逗号分隔）
		/// </summary>
		public string RewardID;

		/// <summary>
		/// 胜利奖励数量（与物品Id一一对应）
		/// </summary>
		public string RewardNum;
	}
}
