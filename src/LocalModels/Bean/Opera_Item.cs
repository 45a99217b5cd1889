//剧情对话
namespace LocalModels.Bean
{
	/// <summary>
	/// Opera_Item 表的一行
	/// </summary>
	public class Opera_Item : LocalBean
	{
		/// <summary>
		/// 对话Id
		/// </summary>
		public int ID;

		/// <summary>
		/// 类型（OperaType：1 旁白，2 人物对话）
		/// </summary>
		public int OperaType;

		/// <summary>
		/// 说话人
		/// </summary>
		public string PersonName;

		/// <summary>
		/// 人物立绘（DialogActor 下的图片名）
		/// </summary>
		public string PersonImage;

		/// <summary>
		/// 人物位置（人物点下标）
		/// </summary>
		public int PersonPosition;

		/// <summary>
		/// 对话内容，{PName} 换成玩家名
		/// </summary>
		public string DialogDes;
	}
}
