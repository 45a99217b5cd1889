/*
 * Supplies LocalModel with new SearchLevel_Item beans. GetBeanKey reports each bean's ChapterID
 * field, not an ID, as its key.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class SearchLevel_ItemModelImpl : LocalModel<SearchLevel_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new SearchLevel_Item();
		}

		override protected int GetBeanKey(SearchLevel_Item bean)
		{
			return bean.ChapterID;
		}
	}
}
