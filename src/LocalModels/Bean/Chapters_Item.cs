//章节管理
namespace LocalModels.Bean
{
	/// <summary>
	/// Chapters_Item 表的一行
	/// </summary>
	public class Chapters_Item : LocalBean
	{
		/// <summary>
		/// 章节Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 章节名
		/// </summary>
		public string ChapterName;

		/// <summary>
		/// 章节背景（ChapterBackGroud 下的图片名）
		/// </summary>
		public string ChapterIcon;

		/// <summary>
		/// 完成后解锁的章节Id，0 为没有
		/// </summary>
		public int ChapterUnlock;

		/// <summary>
		/// 章节小节（ChapterGame 表Id，逗号分隔，按顺序）
		/// </summary>
		public string ChapterContent;

		/// <summary>
		/// 完成奖励物品Id（逗号分隔）
		/// </summary>
		public string RewardID;

		/// <summary>
		/// 完成奖励数量（与物品Id一一对应）
		/// </summary>
		public string RewardNum;
	}
}
