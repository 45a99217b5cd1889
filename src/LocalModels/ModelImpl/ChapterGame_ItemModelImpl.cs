/*
 * Supplies LocalModel with a new ChapterGame_Item as its builder and reports each bean's ID as the
 * int key.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class ChapterGame_ItemModelImpl : LocalModel<ChapterGame_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new ChapterGame_Item();
		}

		override protected int GetBeanKey(ChapterGame_Item bean)
		{
			return bean.ID;
		}
	}
}
