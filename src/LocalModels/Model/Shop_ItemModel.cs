using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//商店列表
namespace LocalModels.Model
{

	/// <summary>
	/// Wraps a Shop_ItemModelImpl created with this object; lookups match each row's ID field.
	/// </summary>
	public class Shop_ItemModel
	{
		private Shop_ItemModelImpl modelImpl = new Shop_ItemModelImpl();

		public Shop_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<Shop_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
