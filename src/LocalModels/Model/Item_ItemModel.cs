/*
 * Owns an Item_ItemModelImpl from construction and forwards calls to it. The int given to
 * GetElementById matches each bean's ID field.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//物品列表
namespace LocalModels.Model
{

	public class Item_ItemModel
	{
		private Item_ItemModelImpl modelImpl = new Item_ItemModelImpl();

		public Item_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<Item_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
