/*
 * Plugs Robot_Item into LocalModel with a fresh bean as builder and ID as key.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class Robot_ItemModelImpl : LocalModel<Robot_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new Robot_Item();
		}

		override protected int GetBeanKey(Robot_Item bean)
		{
			return bean.ID;
		}
	}
}
