/*
 * Connects Opera_Item to LocalModel, building a new bean and keying it by ID.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class Opera_ItemModelImpl : LocalModel<Opera_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new Opera_Item();
		}

		override protected int GetBeanKey(Opera_Item bean)
		{
			return bean.ID;
		}
	}
}
