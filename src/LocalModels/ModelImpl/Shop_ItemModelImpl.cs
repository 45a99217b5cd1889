/*
 * Connects Shop_Item to LocalModel, building a new bean and keying it by ID.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class Shop_ItemModelImpl : LocalModel<Shop_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new Shop_Item();
		}

		override protected int GetBeanKey(Shop_Item bean)
		{
			return bean.ID;
		}
	}
}
