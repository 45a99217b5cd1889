/*
 * Plugs Range_Item into LocalModel with a new bean as builder and ID as key.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class Range_ItemModelImpl : LocalModel<Range_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new Range_Item();
		}

		override protected int GetBeanKey(Range_Item bean)
		{
			return bean.ID;
		}
	}
}
