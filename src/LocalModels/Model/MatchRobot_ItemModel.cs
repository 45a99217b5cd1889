/*
 * Forwards both queries to a MatchRobot_ItemModelImpl created with this object. Lookups use the ID
 * field as the key and add no logic here.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//匹配机器人的名字库
namespace LocalModels.Model
{

	public class MatchRobot_ItemModel
	{
		private MatchRobot_ItemModelImpl modelImpl = new MatchRobot_ItemModelImpl();

		public MatchRobot_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<MatchRobot_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
