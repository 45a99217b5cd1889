/*
 * Supplies LocalModel with new RankReward_Item beans and reports each bean's ID as its int key.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class RankReward_ItemModelImpl : LocalModel<RankReward_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new RankReward_Item();
		}

		override protected int GetBeanKey(RankReward_Item bean)
		{
			return bean.ID;
		}
	}
}
