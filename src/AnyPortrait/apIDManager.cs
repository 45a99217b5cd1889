namespace AnyPortrait
{
	public class apIDManager
	{
		/// <summary>
		/// ID를 발급하는 대상
		/// </summary>
		public enum TARGET
		{
			AnimClip,
			ControlParam
		}
	}

}
