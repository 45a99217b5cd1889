using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//寻物关卡
namespace LocalModels.Model
{

	/// <summary>
	/// Lookups take a chapter id (ChapterID) and return that chapter's first row.
	/// </summary>
	public class SearchLevel_ItemModel
	{
		private SearchLevel_ItemModelImpl modelImpl = new SearchLevel_ItemModelImpl();

		public SearchLevel_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<SearchLevel_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
