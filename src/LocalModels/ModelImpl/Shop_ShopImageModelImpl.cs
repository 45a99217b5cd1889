/*
 * Binds Shop_ShopImage to LocalModel: GetBuilder returns a new bean, and GetBeanKey reports its ID
 * as the key.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class Shop_ShopImageModelImpl : LocalModel<Shop_ShopImage, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new Shop_ShopImage();
		}

		override protected int GetBeanKey(Shop_ShopImage bean)
		{
			return bean.ID;
		}
	}
}
