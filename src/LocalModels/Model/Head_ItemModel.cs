/*
 * Delegates to a Head_ItemModelImpl that is built on construction. GetElementById passes the ID
 * key through unchanged, and GetAllElements returns the impl's list.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//头像列表
namespace LocalModels.Model
{

	public class Head_ItemModel
	{
		private Head_ItemModelImpl modelImpl = new Head_ItemModelImpl();

		public Head_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<Head_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
