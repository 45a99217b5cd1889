using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//机器人列表
namespace LocalModels.Model
{

	/// <summary>
	/// Wraps a Robot_ItemModelImpl created with this object; lookups match each row's ID field.
	/// </summary>
	public class Robot_ItemModel
	{
		private Robot_ItemModelImpl modelImpl = new Robot_ItemModelImpl();

		public Robot_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<Robot_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
