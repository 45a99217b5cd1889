/*
 * Binds CompetitionSeason_Item to LocalModel by returning a new bean from GetBuilder and using the
 * bean's ID as its int key.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class CompetitionSeason_ItemModelImpl : LocalModel<CompetitionSeason_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new CompetitionSeason_Item();
		}

		override protected int GetBeanKey(CompetitionSeason_Item bean)
		{
			return bean.ID;
		}
	}
}
