/*
 * Delegates to a PreLoad_LevelInfoModelImpl created at construction. GetElementById takes the
 * bean's ID, and GetAllElements returns every loaded PreLoad_LevelInfo the impl holds.
 */
using System.Collections;
using System.Collections.Generic;
using LocalModels.Bean;
using LocalModels.ModelImpl;
//预加载关卡配置信息
namespace LocalModels.Model
{

	public class PreLoad_LevelInfoModel
	{
		private PreLoad_LevelInfoModelImpl modelImpl = new PreLoad_LevelInfoModelImpl();

		public PreLoad_LevelInfo GetElementById(int id)
		{
			return modelImpl.GetElementById(id);
		}

		public IList<PreLoad_LevelInfo> GetAllElements()
		{
			return modelImpl.GetAllElement();
		}
	}
}
