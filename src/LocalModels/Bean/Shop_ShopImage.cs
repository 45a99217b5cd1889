//商品图片组
namespace LocalModels.Bean
{
	/// <summary>
	/// Shop_ShopImage 表的一行
	/// </summary>
	public class Shop_ShopImage : LocalBean
	{
		/// <summary>
		/// 图片组Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 商品图标（AtlasGameItem 图集里的名字）
		/// </summary>
		public string ShopItemIcon;

		/// <summary>
		/// 卡片背景（AtlasShop 图集里的名字）
		/// </summary>
		public string BackGround;

		/// <summary>
		/// 原价底图（AtlasShop 图集里的名字）
		/// </summary>
		public string OriginalPriceBg;
	}
}
