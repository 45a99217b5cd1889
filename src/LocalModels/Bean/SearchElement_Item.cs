//寻物元素
namespace LocalModels.Bean
{
	/// <summary>
	/// SearchElement_Item 表的一行
	/// </summary>
	public class SearchElement_Item : LocalBean
	{
		/// <summary>
		/// 元素组（查询主键，与关卡预制体里的组一致）
		/// </summary>
		public int GroupIndex;

		/// <summary>
		/// 元素名
		/// </summary>
		public string SearchName;

		/// <summary>
		/// 剪影图片（SearchElement 下的图片名）
		/// </summary>
		public string ShadowImage;
	}
}
