/*
 * Delegates to a Rank_ItemModelImpl built with this object. GetElementById takes the lowercase id
 * field that the impl uses as its key.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//大段位各段位对应的分数配置
namespace LocalModels.Model
{

	public class Rank_ItemModel
	{
		private Rank_ItemModelImpl modelImpl = new Rank_ItemModelImpl();

		public Rank_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<Rank_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
