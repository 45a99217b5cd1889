//赛季管理
namespace LocalModels.Bean
{
	/// <summary>
	/// CompetitionSeason_Item 表的一行
	/// </summary>
	public class CompetitionSeason_Item : LocalBean
	{
		/// <summary>
		/// 赛季Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 赛季名
		/// </summary>
		public string Name;

		/// <summary>
		/// 开始时间（yyyy-MM-dd HH:mm:ss）
		/// </summary>
		public string StartTime;

		/// <summary>
		/// 结束时间（yyyy-MM-dd HH:mm:ss，不含）
		/// </summary>
		public string EndTime;
	}
}
