//物品列表
namespace LocalModels.Bean
{
	/// <summary>
	/// Item_Item 表的一行
	/// </summary>
	public class Item_Item : LocalBean
	{
		/// <summary>
		/// 物品Id（0 体力、1 金币、2 遮挡、3 提示、4 时钟、5 金宝箱）
		/// </summary>
		public int ID;

		/// <summary>
		/// 名称
		/// </summary>
		public string ItemName;

		/// <summary>
		/// 图标（AtlasGameItem 图集里的名字）
		/// </summary>
		public string ItemIcon;

		/// <summary>
		/// 种类：普通物品为自己的Id，礼包为 ItemType.Package
		/// </summary>
		public int ItemType;

		/// <summary>
		/// 特殊值：礼包为 Package 表Id，时钟和遮挡为秒数
		/// </summary>
		public int ItemSP;
	}
}
