/*
 * Forwards calls unchanged to an Opera_ItemModelImpl created on construction. GetElementById
 * expects the ID value that the impl uses as the key.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//养成
namespace LocalModels.Model
{

	public class Opera_ItemModel
	{
		private Opera_ItemModelImpl modelImpl = new Opera_ItemModelImpl();

		public Opera_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<Opera_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
