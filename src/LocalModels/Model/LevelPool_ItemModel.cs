/*
 * Forwards lookups to a LevelPool_ItemModelImpl. GetElementById here takes a LevelPool value,
 * because that impl keys beans by that field rather than by ID.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//关卡池列表
namespace LocalModels.Model
{

	public class LevelPool_ItemModel
	{
		private LevelPool_ItemModelImpl modelImpl = new LevelPool_ItemModelImpl();

		public LevelPool_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<LevelPool_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
