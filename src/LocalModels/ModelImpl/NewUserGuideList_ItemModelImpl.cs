/*
 * Binds NewUserGuideList_Item to LocalModel. A new bean comes from GetBuilder, and each bean is
 * keyed by its ID field.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class NewUserGuideList_ItemModelImpl : LocalModel<NewUserGuideList_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new NewUserGuideList_Item();
		}

		override protected int GetBeanKey(NewUserGuideList_Item bean)
		{
			return bean.ID;
		}
	}
}
