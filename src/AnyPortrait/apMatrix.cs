using UnityEngine;

namespace AnyPortrait
{
	/// <summary>
	/// 위치, 각도(Degree), 크기로 이루어진 2D 변환 행렬 값
	/// </summary>
	public class apMatrix
	{
		public Vector2 _pos = Vector2.zero;
		public float _angleDeg;//Degree 단위
		public Vector2 _scale = Vector2.one;
	}

}
