//段位
namespace LocalModels.Bean
{
	/// <summary>
	/// Segment_Item 表的一行
	/// </summary>
	public class Segment_Item : LocalBean
	{
		/// <summary>
		/// 段位Id，按分数从低到高
		/// </summary>
		public int ID;

		/// <summary>
		/// 段位名
		/// </summary>
		public string Name;

		/// <summary>
		/// 图标（AtlasPublic 图集里的名字）
		/// </summary>
		public string Icon;

		/// <summary>
		/// 达到该段位的最低累积分
		/// </summary>
		public int Score;
	}
}
