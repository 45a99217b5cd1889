//匹配期间的关卡配置
namespace LocalModels.Bean
{
	/// <summary>
	/// MatchLevel_Item 表的一行
	/// </summary>
	public class MatchLevel_Item : LocalBean
	{
		/// <summary>
		/// 行Id
		/// </summary>
		public int id;

		/// <summary>
		/// 排名下限（含）
		/// </summary>
		public int RankMin;

		/// <summary>
		/// 排名上限（含）
		/// </summary>
		public int RankMax;

		/// <summary>
		/// 使用的关卡池（LevelPool 表的 LevelPool）
		/// </summary>
		public int LevelPool;
	}
}
