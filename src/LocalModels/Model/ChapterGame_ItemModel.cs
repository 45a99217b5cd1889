/*
 * Thin wrapper that owns a ChapterGame_ItemModelImpl created with the object and forwards id
 * lookups and the full-list request straight to it.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//章节管理
namespace LocalModels.Model
{

	public class ChapterGame_ItemModel
	{
		private ChapterGame_ItemModelImpl modelImpl = new ChapterGame_ItemModelImpl();

		public ChapterGame_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<ChapterGame_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
