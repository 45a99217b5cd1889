/*
 * Passes the id lookup and the full-list request directly to a Level_ItemModelImpl, which is
 * created with this wrapper and keyed by ID.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//关卡列表
namespace LocalModels.Model
{

	public class Level_ItemModel
	{
		private Level_ItemModelImpl modelImpl = new Level_ItemModelImpl();

		public Level_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<Level_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
