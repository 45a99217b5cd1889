/*
 * Plugs Chapters_Item into LocalModel: GetBuilder returns a fresh bean, and GetBeanKey reports its
 * ID as the key.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class Chapters_ItemModelImpl : LocalModel<Chapters_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new Chapters_Item();
		}

		override protected int GetBeanKey(Chapters_Item bean)
		{
			return bean.ID;
		}
	}
}
