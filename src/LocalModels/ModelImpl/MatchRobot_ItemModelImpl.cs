/*
 * Plugs MatchRobot_Item into LocalModel: GetBuilder makes a new bean, and GetBeanKey returns that
 * bean's ID as the key.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class MatchRobot_ItemModelImpl : LocalModel<MatchRobot_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new MatchRobot_Item();
		}

		override protected int GetBeanKey(MatchRobot_Item bean)
		{
			return bean.ID;
		}
	}
}
