/*
 * Thin pass-through to a Range_ItemModelImpl built with this wrapper. Lookups are by the ID field,
 * and the full list comes straight from the impl.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//死神战大段位分数下限
namespace LocalModels.Model
{

	public class Range_ItemModel
	{
		private Range_ItemModelImpl modelImpl = new Range_ItemModelImpl();

		public Range_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<Range_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
