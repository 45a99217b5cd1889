using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//商品图片组
namespace LocalModels.Model
{

	/// <summary>
	/// A separate table from Shop_ItemModel, with its own impl; lookups match the ID field.
	/// </summary>
	public class Shop_ShopImageModel
	{
		private Shop_ShopImageModelImpl modelImpl = new Shop_ShopImageModelImpl();

		public Shop_ShopImage GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<Shop_ShopImage> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
