//机器人行为
namespace LocalModels.Bean
{
	/// <summary>
	/// RobotBehaver_Item 表的一行
	/// </summary>
	public class RobotBehaver_Item : LocalBean
	{
		/// <summary>
		/// 行为Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 行为类型（RobotBehaverType）
		/// </summary>
		public int BehaverType;

		/// <summary>
		/// 把对局时间均分成若干步，每步 1 行动 0 不动（逗号分隔）
		/// </summary>
		public string Behavior;
	}
}
