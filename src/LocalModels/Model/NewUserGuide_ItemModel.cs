/*
 * Delegates id lookup and listing to a NewUserGuide_ItemModelImpl built with this wrapper. The key
 * passed in corresponds to each bean's ID field.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//新手引导配置
namespace LocalModels.Model
{

	public class NewUserGuide_ItemModel
	{
		private NewUserGuide_ItemModelImpl modelImpl = new NewUserGuide_ItemModelImpl();

		public NewUserGuide_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<NewUserGuide_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
