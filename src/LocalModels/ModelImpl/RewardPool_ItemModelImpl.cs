/*
 * Gives LocalModel a new RewardPool_Item from GetBuilder and returns the bean's ID from
 * GetBeanKey.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class RewardPool_ItemModelImpl : LocalModel<RewardPool_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new RewardPool_Item();
		}

		override protected int GetBeanKey(RewardPool_Item bean)
		{
			return bean.ID;
		}
	}
}
