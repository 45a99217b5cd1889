/*
 * Forwards both queries to a Chapters_ItemModelImpl built at construction. GetElementById takes
 * the ID value that the impl uses as each bean's key.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//章节管理
namespace LocalModels.Model
{

	public class Chapters_ItemModel
	{
		private Chapters_ItemModelImpl modelImpl = new Chapters_ItemModelImpl();

		public Chapters_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<Chapters_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
