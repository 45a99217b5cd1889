/*
 * Wraps a MatchLevel_ItemModelImpl built at construction. GetElementById takes the lowercase id
 * field that the impl reports as each bean's key.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//匹配期间的关卡配置
namespace LocalModels.Model
{

	public class MatchLevel_ItemModel
	{
		private MatchLevel_ItemModelImpl modelImpl = new MatchLevel_ItemModelImpl();

		public MatchLevel_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<MatchLevel_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
