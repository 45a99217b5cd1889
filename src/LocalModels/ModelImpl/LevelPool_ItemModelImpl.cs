/*
 * Supplies LocalModel with new LevelPool_Item beans. The key GetBeanKey reports is the LevelPool
 * field, not an ID field.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class LevelPool_ItemModelImpl : LocalModel<LevelPool_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new LevelPool_Item();
		}

		override protected int GetBeanKey(LevelPool_Item bean)
		{
			return bean.LevelPool;
		}
	}
}
