//排行榜上的机器人
namespace LocalModels.Bean
{
	/// <summary>
	/// Rank_Item 表的一行
	/// </summary>
	public class Rank_Item : LocalBean
	{
		/// <summary>
		/// 行Id
		/// </summary>
		public int id;

		/// <summary>
		/// 名字
		/// </summary>
		public string Name;

		/// <summary>
		/// 头像（PlayerIcon 下的图片名）
		/// </summary>
		public string Icon;

		/// <summary>
		/// 累积分
		/// </summary>
		public int Score;
	}
}
