/*
 * Gives LocalModel a new Segment_Item from GetBuilder and uses each bean's ID as its int key.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class Segment_ItemModelImpl : LocalModel<Segment_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new Segment_Item();
		}

		override protected int GetBeanKey(Segment_Item bean)
		{
			return bean.ID;
		}
	}
}
