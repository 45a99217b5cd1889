//商店
namespace LocalModels.Bean
{
	/// <summary>
	/// Shop_Item 表的一行
	/// </summary>
	public class Shop_Item : LocalBean
	{
		/// <summary>
		/// 商品Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 物品Id
		/// </summary>
		public int ItemId;

		/// <summary>
		/// 物品数量
		/// </summary>
		public int ItemNum;

		/// <summary>
		/// 购买方式（PurchaseType：0 金币，1 内购）
		/// </summary>
		public int PurchaseType;

		/// <summary>
		/// 价格：金币数或美元
		/// </summary>
		public float ItemSell;

		/// <summary>
		/// 原价（美元），0 为不显示
		/// </summary>
		public float OriginalPrice;

		/// <summary>
		/// 限购次数，0 为不限
		/// </summary>
		public int BuyTotal;

		/// <summary>
		/// 排列位置，0 为免费宝箱
		/// </summary>
		public int ItemPosition;

		/// <summary>
		/// 图片组（Shop_ShopImage 表Id）
		/// </summary>
		public int ImageGroup;

		/// <summary>
		/// 商品描述
		/// </summary>
		public string ItemDes;

		/// <summary>
		/// 角标文字，空为不显示
		/// </summary>
		public string HotText;
	}
}
