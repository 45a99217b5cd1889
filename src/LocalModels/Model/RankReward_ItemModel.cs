/*
 * Forwards id lookup and listing to a RankReward_ItemModelImpl created at construction. The int
 * argument matches each bean's ID field.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//排位奖励
namespace LocalModels.Model
{

	public class RankReward_ItemModel
	{
		private RankReward_ItemModelImpl modelImpl = new RankReward_ItemModelImpl();

		public RankReward_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<RankReward_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
