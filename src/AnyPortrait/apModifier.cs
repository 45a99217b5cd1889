namespace AnyPortrait
{
	public class apModifier
	{
		/// <summary>
		/// 모디파이어 종류 (정수값으로 저장된다)
		/// </summary>
		public enum MODIFIER_TYPE
		{
			Transform_Controller = 1,
			Transform_AnimClip = 2,
			Morph_Controller = 3,
			Morph_AnimClip = 4,
			Rigging = 5,
			Physic = 6
		}
	}

}
