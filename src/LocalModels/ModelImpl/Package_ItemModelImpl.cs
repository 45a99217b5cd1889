/*
 * Gives LocalModel a fresh Package_Item from GetBuilder and uses the bean's ID as the key value.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class Package_ItemModelImpl : LocalModel<Package_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new Package_Item();
		}

		override protected int GetBeanKey(Package_Item bean)
		{
			return bean.ID;
		}
	}
}
