/*
 * Connects Item_Item to LocalModel: it builds a new bean per request and keys each bean by its ID.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class Item_ItemModelImpl : LocalModel<Item_Item, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new Item_Item();
		}

		override protected int GetBeanKey(Item_Item bean)
		{
			return bean.ID;
		}
	}
}
