using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//机器人行为
namespace LocalModels.Model
{

	/// <summary>
	/// Wraps a RobotBehaver_ItemModelImpl created with this object; lookups match each row's ID field.
	/// </summary>
	public class RobotBehaver_ItemModel
	{
		private RobotBehaver_ItemModelImpl modelImpl = new RobotBehaver_ItemModelImpl();

		public RobotBehaver_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<RobotBehaver_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
