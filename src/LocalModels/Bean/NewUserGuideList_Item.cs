//新手引导步骤
namespace LocalModels.Bean
{
	/// <summary>
	/// NewUserGuideList_Item 表的一行
	/// </summary>
	public class NewUserGuideList_Item : LocalBean
	{
		/// <summary>
		/// 步骤Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 步骤类型（GuideType）
		/// </summary>
		public int GuideType;

		/// <summary>
		/// 界面引导为指引的物体名；出井为 0/1
		/// </summary>
		public string SystemName;
	}
}
