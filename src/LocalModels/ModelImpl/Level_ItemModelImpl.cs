/*
 * Binds Level_Item to LocalModel, returning a new bean from GetBuilder and its ID from GetBeanKey.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class Level_ItemModelImpl : LocalModel<Level_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new Level_Item();
		}

		override protected int GetBeanKey(Level_Item bean)
		{
			return bean.ID;
		}
	}
}
