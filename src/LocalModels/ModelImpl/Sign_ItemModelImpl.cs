/*
 * Plugs Sign_Item into LocalModel with a new bean as builder and ID as key.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class Sign_ItemModelImpl : LocalModel<Sign_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new Sign_Item();
		}

		override protected int GetBeanKey(Sign_Item bean)
		{
			return bean.ID;
		}
	}
}
