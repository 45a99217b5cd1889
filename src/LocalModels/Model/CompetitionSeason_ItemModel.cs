/*
 * Wraps a CompetitionSeason_ItemModelImpl created along with this object. Lookup by ID and the
 * full list both pass straight through without filtering or caching here.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//赛季管理
namespace LocalModels.Model
{

	public class CompetitionSeason_ItemModel
	{
		private CompetitionSeason_ItemModelImpl modelImpl = new CompetitionSeason_ItemModelImpl();

		public CompetitionSeason_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<CompetitionSeason_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
