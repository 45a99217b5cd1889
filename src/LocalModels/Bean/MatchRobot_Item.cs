//匹配机器人的随机池
namespace LocalModels.Bean
{
	/// <summary>
	/// MatchRobot_Item 表的一行
	/// </summary>
	public class MatchRobot_Item : LocalBean
	{
		/// <summary>
		/// 行Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 玩家下标下限（含）
		/// </summary>
		public int IndexMin;

		/// <summary>
		/// 玩家下标上限（含）
		/// </summary>
		public int IndexMax;

		/// <summary>
		/// 机器人组（Robot 表的 Level，逗号分隔）
		/// </summary>
		public string RobotLevel;

		/// <summary>
		/// 各组权重（与组一一对应）
		/// </summary>
		public string RobotWeight;
	}
}
