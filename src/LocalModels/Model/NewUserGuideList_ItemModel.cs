/*
 * Holds a NewUserGuideList_ItemModelImpl from construction and delegates to it. GetElementById
 * matches a bean's ID, and GetAllElements returns the impl's full list unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//新手引导列表
namespace LocalModels.Model
{

	public class NewUserGuideList_ItemModel
	{
		private NewUserGuideList_ItemModelImpl modelImpl = new NewUserGuideList_ItemModelImpl();

		public NewUserGuideList_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<NewUserGuideList_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
