/*
 * Gives LocalModel a new MatchLevel_Item as builder. The bean's key is its lowercase id field
 * rather than ID.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class MatchLevel_ItemModelImpl : LocalModel<MatchLevel_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new MatchLevel_Item();
		}

		override protected int GetBeanKey(MatchLevel_Item bean)
		{
			return bean.id;
		}
	}
}
