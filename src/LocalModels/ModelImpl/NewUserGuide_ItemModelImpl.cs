/*
 * Supplies LocalModel with new NewUserGuide_Item beans as builders and reports each bean's ID
 * field as its int key.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class NewUserGuide_ItemModelImpl : LocalModel<NewUserGuide_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new NewUserGuide_Item();
		}

		override protected int GetBeanKey(NewUserGuide_Item bean)
		{
			return bean.ID;
		}
	}
}
