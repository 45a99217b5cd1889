/*
 * Wraps a Package_ItemModelImpl built with this object. Both the lookup by ID and the full list
 * are passed straight through.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//新手礼包
namespace LocalModels.Model
{

	public class Package_ItemModel
	{
		private Package_ItemModelImpl modelImpl = new Package_ItemModelImpl();

		public Package_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<Package_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
