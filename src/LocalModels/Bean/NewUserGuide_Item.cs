//新手引导配置
namespace LocalModels.Bean
{
	/// <summary>
	/// NewUserGuide_Item 表的一行
	/// </summary>
	public class NewUserGuide_Item : LocalBean
	{
		/// <summary>
		/// 引导Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 触发方式（TriggerType）
		/// </summary>
		public int TriggerType;

		/// <summary>
		/// 触发参数：等级，或前置引导Id
		/// </summary>
		public int TriggerNum;

		/// <summary>
		/// 1 为强制引导，不能跳过
		/// </summary>
		public int IsForce;

		/// <summary>
		/// 步骤列表（NewUserGuideList 表Id，逗号分隔）
		/// </summary>
		public string GuideContain;
	}
}
