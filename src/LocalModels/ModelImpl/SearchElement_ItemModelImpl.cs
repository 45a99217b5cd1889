/*
 * Binds SearchElement_Item to LocalModel. The int key reported for each bean is its GroupIndex
 * field rather than an ID.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class SearchElement_ItemModelImpl : LocalModel<SearchElement_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new SearchElement_Item();
		}

		override protected int GetBeanKey(SearchElement_Item bean)
		{
			return bean.GroupIndex;
		}
	}
}
