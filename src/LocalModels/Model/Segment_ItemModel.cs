using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//段位列表
namespace LocalModels.Model
{

	/// <summary>
	/// Wraps a Segment_ItemModelImpl created with this object; lookups match each row's ID field.
	/// </summary>
	public class Segment_ItemModel
	{
		private Segment_ItemModelImpl modelImpl = new Segment_ItemModelImpl();

		public Segment_Item GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<Segment_Item> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
