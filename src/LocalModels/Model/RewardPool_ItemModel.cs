using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//奖励池
namespace LocalModels.Model
{

	/// <summary>
	/// Wraps a RewardPool_ItemModelImpl created with this object; lookups match each row's ID field.
	/// </summary>
	public class RewardPool_ItemModel
	{
		private RewardPool_ItemModelImpl modelImpl = new RewardPool_ItemModelImpl();

		public RewardPool_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<RewardPool_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
