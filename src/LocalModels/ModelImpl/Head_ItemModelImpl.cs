/*
 * Gives LocalModel a new Head_Item as builder and reports the bean's ID field as its key.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class Head_ItemModelImpl : LocalModel<Head_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new Head_Item();
		}

		override protected int GetBeanKey(Head_Item bean)
		{
			return bean.ID;
		}
	}
}
