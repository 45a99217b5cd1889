/*
 * Binds PreLoad_LevelInfo to LocalModel: GetBuilder returns a new bean, and GetBeanKey reports
 * that bean's ID field as its int key.
 */
using LocalModels.Bean;

/**
 * 由Tab管理工具生成.
 */
namespace LocalModels.ModelImpl
{
	public class PreLoad_LevelInfoModelImpl : LocalModel<PreLoad_LevelInfo, int>
	{

		override protected BeanBuilder GetBuilder()
		{
			return new PreLoad_LevelInfo();
		}

		override protected int GetBeanKey(PreLoad_LevelInfo bean)
		{
			return bean.ID;
		}
	}
}
