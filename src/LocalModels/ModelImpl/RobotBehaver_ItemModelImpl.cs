/*
 * Connects RobotBehaver_Item to LocalModel. Each request for a builder yields a new bean, and the
 * key reported is its ID field.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class RobotBehaver_ItemModelImpl : LocalModel<RobotBehaver_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new RobotBehaver_Item();
		}

		override protected int GetBeanKey(RobotBehaver_Item bean)
		{
			return bean.ID;
		}
	}
}
