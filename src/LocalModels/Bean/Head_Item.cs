//头像列表
namespace LocalModels.Bean
{
	/// <summary>
	/// Head_Item 表的一行
	/// </summary>
	public class Head_Item : LocalBean
	{
		/// <summary>
		/// 头像Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 头像图片（PlayerIcon 下的图片名）
		/// </summary>
		public string HeadImage;

		/// <summary>
		/// 1 为默认解锁
		/// </summary>
		public int IsUnlockDefault;
	}
}
