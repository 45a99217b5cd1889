/*
 * Binds Rank_Item to LocalModel, keying each bean by its lowercase id field.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class Rank_ItemModelImpl : LocalModel<Rank_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new Rank_Item();
		}

		override protected int GetBeanKey(Rank_Item bean)
		{
			return bean.id;
		}
	}
}
