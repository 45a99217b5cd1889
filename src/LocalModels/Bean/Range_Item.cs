//随机范围
namespace LocalModels.Bean
{
	/// <summary>
	/// Range_Item 表的一行
	/// </summary>
	public class Range_Item : LocalBean
	{
		/// <summary>
		/// 范围Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 最小值（含）
		/// </summary>
		public int Min;

		/// <summary>
		/// 最大值（含）
		/// </summary>
		public int Max;
	}
}
