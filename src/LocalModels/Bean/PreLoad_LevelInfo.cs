//预加载关卡配置信息
namespace LocalModels.Bean
{
	/// <summary>
	/// PreLoad_LevelInfo 表的一行
	/// </summary>
	public class PreLoad_LevelInfo : LocalBean
	{
		/// <summary>
		/// 行Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 预加载的界面名（Prefab/UI/View 下的预制体名）
		/// </summary>
		public string ViewName;
	}
}
