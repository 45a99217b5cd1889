using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//七日签到
namespace LocalModels.Model
{

	/// <summary>
	/// Wraps a Sign_ItemModelImpl created with this object; lookups match each row's ID field (the day).
	/// </summary>
	public class Sign_ItemModel
	{
		private Sign_ItemModelImpl modelImpl = new Sign_ItemModelImpl();

		public Sign_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<Sign_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
