//机器人
namespace LocalModels.Bean
{
	/// <summary>
	/// Robot_Item 表的一行
	/// </summary>
	public class Robot_Item : LocalBean
	{
		/// <summary>
		/// 机器人Id（对战中角色Id为它的负数）
		/// </summary>
		public int ID;

		/// <summary>
		/// 名字
		/// </summary>
		public string Name_China;

		/// <summary>
		/// 头像（PlayerIcon 下的图片名）
		/// </summary>
		public string Icon;

		/// <summary>
		/// 机器人组（匹配表按组抽取）
		/// </summary>
		public int Level;

		/// <summary>
		/// 行为列表（RobotBehaver 表Id，逗号分隔）
		/// </summary>
		public string Behaver;
	}
}
