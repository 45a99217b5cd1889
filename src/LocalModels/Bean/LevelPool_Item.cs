//关卡池列表
namespace LocalModels.Bean
{
	/// <summary>
	/// LevelPool_Item 表的一行
	/// </summary>
	public class LevelPool_Item : LocalBean
	{
		/// <summary>
		/// 行Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 关卡池Id（查询主键，一个池多行）
		/// </summary>
		public int LevelPool;

		/// <summary>
		/// 关卡Id（Level 表）
		/// </summary>
		public int LevelID;
	}
}
