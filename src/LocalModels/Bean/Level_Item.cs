//关卡列表
namespace LocalModels.Bean
{
	/// <summary>
	/// Level_Item 表的一行
	/// </summary>
	public class Level_Item : LocalBean
	{
		/// <summary>
		/// 关卡Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 预制体编号：Prefab/Level/FindItem/LevelItem_编号
		/// </summary>
		public int PrefabItemId;

		/// <summary>
		/// 难度，找到一处的得分
		/// </summary>
		public int Difficulty;

		/// <summary>
		/// 限时（秒）
		/// </summary>
		public int Time;

		/// <summary>
		/// 特殊线索图标，空为没有
		/// </summary>
		public string SpecialIcon;
	}
}
