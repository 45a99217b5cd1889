using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//寻物元素
namespace LocalModels.Model
{

	/// <summary>
	/// Lookups take a group index (GroupIndex), not an ID.
	/// </summary>
	public class SearchElement_ItemModel
	{
		private SearchElement_ItemModelImpl modelImpl = new SearchElement_ItemModelImpl();

		public SearchElement_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<SearchElement_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
