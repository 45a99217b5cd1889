using UnityEngine;

namespace AnyPortrait
{
	/// <summary>
	/// Accumulates a weighted TRS where scale is stored as magnitude plus four sign-group weights,
	/// so mixed flips are resolved by the heaviest group instead of averaging through zero.
	/// </summary>
	public class apMatrixCal
	{
		//사용 방법
		//1. AddParallel이나 AddLayered를 이용해서 바로 연산을 적용한다. -> AddParallel/AddLayered/SetZero
		//2. Lerp 관련 함수를 이용해 보정을 한다.
		//3. _calculatedScale의 값을 참조하여 Scale을 얻는다.


		//-------------------------------------------------
		public Vector2 _pos = Vector2.zero;
		public float _angleDeg;//Degree 단위
		private Vector2 _scale_Abs = Vector2.zero;
		//수치가 가장 높은 그룹의 방향을 따르기로 한다.
		private float _weight_Abs;
		/// <summary>
		/// Each group sums the weights of sources whose scale signs match it; the _nCal counters
		/// only record that something was added, for the default-scale check.
		/// </summary>
		private float _weight_P_P; private int _nCal_P_P;//(X+, Y+)
		private float _weight_P_N; private int _nCal_P_N;//(X+, Y-)
		private float _weight_N_P; private int _nCal_N_P;//(X-, Y+)
		private float _weight_N_N; private int _nCal_N_N;//(X-, Y-)

		private const int P_P = 0;
		private const int P_N = 1;
		private const int N_P = 2;
		private const int N_N = 3;
		public Vector2 _calculatedScale = Vector2.zero;

		private Vector2 _defaultScale = Vector2.one;
		//-------------------------------------------------

		public apMatrixCal()
		{

		}

		/// <summary>단위 행렬이 아닌 모두 0의 행렬로 초기화한다.</summary>
		public void SetZero()
		{
			_pos = Vector2.zero;
			_angleDeg = 0.0f;
			_scale_Abs = Vector2.zero;

			_weight_Abs = 0.0f;

			_weight_P_P = 0.0f; _nCal_P_P = 0;
			_weight_P_N = 0.0f; _nCal_P_N = 0;
			_weight_N_P = 0.0f; _nCal_N_P = 0;
			_weight_N_N = 0.0f; _nCal_N_N = 0;

			_calculatedScale = Vector2.zero;
			_defaultScale = Vector2.zero;
		}

		/// <summary>단위 행렬로 초기화한다. (World = Default 상태)</summary>
		public void SetIdentity()
		{
			_pos = Vector2.zero;
			_angleDeg = 0.0f;
			_scale_Abs = Vector2.zero;
			_weight_Abs = 0.0f;
			_weight_P_P = 0.0f; _nCal_P_P = 0;
			_weight_P_N = 0.0f; _nCal_P_N = 0;
			_weight_N_P = 0.0f; _nCal_N_P = 0;
			_weight_N_N = 0.0f; _nCal_N_N = 0;

			_calculatedScale = Vector2.one;
			_defaultScale = Vector2.one;
		}

		/// <summary>
		/// 병렬형으로 행렬값들을 계산한다.
		/// </summary>
		/// <param name="srcMatrix">입력 행렬</param>
		/// <param name="weight">입력 가중치</param>
		public void AddMatrixParallel(apMatrix srcMatrix, float weight)
		{
			// Zero or negative weights are ignored entirely, so they neither move the result nor
			// count as a contribution.
			if (weight <= 0.0f)
			{ return; }

			//변칙
			_pos += srcMatrix._pos * weight;
			_angleDeg += srcMatrix._angleDeg * weight;

			//scale의 경우는 가중치에 따라 방향까지 결정된다.
			if (srcMatrix._scale.x > 0.0f)
			{
				//(Scale > +)
				if (srcMatrix._scale.y > 0.0f)
				{
					//(X+, Y+)
					_weight_P_P += weight;
					_nCal_P_P += 1;
				}
				else
				{
					//(X+, Y-)
					_weight_P_N += weight;
					_nCal_P_N += 1;
				}
			}
			else
			{
				//(Scale < 0)
				if (srcMatrix._scale.y > 0.0f)
				{
					//(X-, Y+)
					_weight_N_P += weight;
					_nCal_N_P += 1;
				}
				else
				{
					//(X-, Y-)
					_weight_N_N += weight;
					_nCal_N_N += 1;
				}
			}

			// Magnitudes are summed weighted; CalculateScale_FromAdd divides by _weight_Abs.
			// Example: scales 2 and -4 at weights 0.25 and 0.75 give 3.5 / 1.0 = 3.5, signed
			// negative because group N wins 0.75 to 0.25.
			_scale_Abs.x += Mathf.Abs(srcMatrix._scale.x) * weight;
			_scale_Abs.y += Mathf.Abs(srcMatrix._scale.y) * weight;

			_weight_Abs += weight;
		}

		/// <summary>
		/// 레이어로 행렬값들을 계산한다.
		/// </summary>
		/// <param name="srcMatrixCal">입력 행렬</param>
		/// <param name="weight">입력 가중치</param>
		public void AddMatrixLayered(apMatrixCal srcMatrixCal, float weight)
		{
			if (weight <= 0.0f)
			{ return; }

			//변칙
			_pos += srcMatrixCal._pos * weight;
			_angleDeg += srcMatrixCal._angleDeg * weight;


			//[ X+ / Y+] [ X+ / Y-]
			//[ X- / Y+] [ X- / Y-]

			if (srcMatrixCal._calculatedScale.x > 0.0f)
			{
				//(Scale > +)
				if (srcMatrixCal._calculatedScale.y > 0.0f)
				{
					//(X+, Y+)
					_weight_P_P = weight + (_weight_P_P * (1.0f - weight));
					_weight_P_N *= (1.0f - weight);
					_weight_N_P *= (1.0f - weight);
					_weight_N_N *= (1.0f - weight);
					_nCal_P_P += 1;
				}
				else
				{
					//(X+, Y-)
					_weight_P_N = weight + (_weight_P_N * (1.0f - weight));
					_weight_P_P *= (1.0f - weight);
					_weight_N_P *= (1.0f - weight);
					_weight_N_N *= (1.0f - weight);
					_nCal_P_N += 1;
				}
			}
			else
			{
				//(Scale < 0)
				if (srcMatrixCal._calculatedScale.y > 0.0f)
				{
					//(X-, Y+)
					_weight_N_P = weight + (_weight_N_P * (1.0f - weight));
					_weight_P_P *= (1.0f - weight);
					_weight_P_N *= (1.0f - weight);
					_weight_N_N *= (1.0f - weight);
					_nCal_N_P += 1;
				}
				else
				{
					//(X-, Y-)
					_weight_N_N = weight + (_weight_N_N * (1.0f - weight));
					_weight_P_P *= (1.0f - weight);
					_weight_P_N *= (1.0f - weight);
					_weight_N_P *= (1.0f - weight);
					_nCal_N_N += 1;
				}
			}


			//일단 모두 ABS로 바꾼다.
			_scale_Abs.x = (_scale_Abs.x * (1.0f - weight)) + Mathf.Abs(srcMatrixCal._calculatedScale.x) * weight;
			_scale_Abs.y = (_scale_Abs.y * (1.0f - weight)) + Mathf.Abs(srcMatrixCal._calculatedScale.y) * weight;

			// With weight 1 this becomes exactly 1; with repeated partial weights it approaches 1
			// without exceeding it as long as weight stays within 0..1.
			_weight_Abs = weight + (_weight_Abs * (1.0f - weight)); //절대값의 경우 이전 값에 이전 가중치를 곱한걸 그대로 추가해야한다.
		}

		/// <summary>
		/// 보간해야하는 경우에 처음 행렬을 세팅한다.
		/// </summary>
		/// <param name="srcMatrixCal"></param>
		public void SetTRSForLerp(apMatrixCal srcMatrixCal)
		{
			//[ X+ / Y+] [ X+ / Y-]
			//[ X- / Y+] [ X- / Y-]

			_pos = srcMatrixCal._pos;
			// Only the group matching the source is set; the others keep their current values, so
			// this is meant to follow SetZero or SetIdentity.
			_angleDeg = srcMatrixCal._angleDeg;

			if (srcMatrixCal._calculatedScale.x > 0.0f)
			{
				//(Scale > +)
				if (srcMatrixCal._calculatedScale.y > 0.0f)
				{
					//(X+, Y+)
					_weight_P_P = 1.0f;
					_nCal_P_P = 1;
				}
				else
				{
					//(X+, Y-)
					_weight_P_N = 1.0f;
					_nCal_P_N = 1;
				}
			}
			else
			{
				//(Scale < 0)
				if (srcMatrixCal._calculatedScale.y > 0.0f)
				{
					//(X-, Y+)
					_weight_N_P = 1.0f;
					_nCal_N_P = 1;
				}
				else
				{
					//(X-, Y-)
					_weight_N_N = 1.0f;
					_nCal_N_N = 1;
				}
			}

			_scale_Abs.x = Mathf.Abs(srcMatrixCal._calculatedScale.x);
			_scale_Abs.y = Mathf.Abs(srcMatrixCal._calculatedScale.y);
			// Magnitude here is already final (weight 1), which is why CalculateScale_FromLerp
			// does not divide by _weight_Abs.
			_weight_Abs = 1.0f;
		}

		//여기서는 Scale Invert 변수 대신 음수를 사용한다.
		/// <summary>
		/// 보간한다.
		/// </summary>
		/// <param name="srcMatrixCal"></param>
		/// <param name="weight"></param>
		public void LerpMatrixLayered(apMatrixCal srcMatrixCal, float weight)
		{
			if (weight <= 0.0f)
			{ return; }

			//현재 값들을 보간하기
			_pos = (_pos * (1.0f - weight)) + (srcMatrixCal._pos * weight);
			_angleDeg = (_angleDeg * (1.0f - weight)) + (srcMatrixCal._angleDeg * weight);

			//[ X+ / Y+] [ X+ / Y-]
			//[ X- / Y+] [ X- / Y-]

			if (srcMatrixCal._calculatedScale.x > 0.0f)
			{
				//(Scale > +)
				if (srcMatrixCal._calculatedScale.y > 0.0f)
				{
					//(X+, Y+)
					_weight_P_P = weight + (_weight_P_P * (1.0f - weight));
					_weight_P_N *= (1.0f - weight);
					_weight_N_P *= (1.0f - weight);
					_weight_N_N *= (1.0f - weight);

					_nCal_P_P += 1;
				}
				else
				{
					//(X+, Y-)
					_weight_P_N = weight + (_weight_P_N * (1.0f - weight));
					_weight_P_P *= (1.0f - weight);
					_weight_N_P *= (1.0f - weight);
					_weight_N_N *= (1.0f - weight);

					_nCal_P_N += 1;
				}
			}
			else
			{
				//(Scale < 0)
				if (srcMatrixCal._calculatedScale.y > 0.0f)
				{
					//(X-, Y+)
					_weight_N_P = weight + (_weight_N_P * (1.0f - weight));
					_weight_P_P *= (1.0f - weight);
					_weight_P_N *= (1.0f - weight);
					_weight_N_N *= (1.0f - weight);

					_nCal_N_P += 1;
				}
				else
				{
					//(X-, Y-)
					_weight_N_N = weight + (_weight_N_N * (1.0f - weight));
					_weight_P_P *= (1.0f - weight);
					_weight_P_N *= (1.0f - weight);
					_weight_N_P *= (1.0f - weight);

					_nCal_N_N += 1;
				}
			}


			//scale은 Abs로 바꾼 후 Flip 처리용 가중치 처리
			_scale_Abs.x = (_scale_Abs.x * (1.0f - weight)) + Mathf.Abs(srcMatrixCal._calculatedScale.x) * weight;
			_scale_Abs.y = (_scale_Abs.y * (1.0f - weight)) + Mathf.Abs(srcMatrixCal._calculatedScale.y) * weight;
			_weight_Abs = weight + (_weight_Abs * (1.0f - weight)); //절대값의 경우 이전 값에 이전 가중치를 곱한걸 그대로 추가해야한다.
		}

		//1. Add를 통해 병렬/레이어 연산을 할 수 있다. 이때 Scale은 Abs로 연산한다.
		//2. CalculateScale_FromAdd 함수로 Scale을 계산한다. 
		//   가장 큰 값을 가지는 그룹의 부호와 방향을 동일하게 하며 그룹의 비율로 값을 구한다.
		/// <summary>
		/// Scale을 계산한다. Add를 이용한 행렬곱셈 후에 호출하면 된다.
		/// </summary>
		public void CalculateScale_FromAdd()
		{
			//이전 연산에서 단 한번도 연산을 하지 않았다면, Scale을 그대로 default로 하자
			if (_nCal_P_P == 0 && _nCal_P_N == 0 && _nCal_N_P == 0 && _nCal_N_N == 0)
			{
				// Nothing was added since the reset, so the reset's default is used: zero after
				// SetZero, one after SetIdentity.
				_calculatedScale = _defaultScale;
				return;
			}


			float maxWeight = _weight_P_P;
			int iMax = P_P;

			// Strict > means ties keep the earlier group, so P_P wins ties, then P_N, then N_P.
			if (_weight_P_N > maxWeight)
			{
				maxWeight = _weight_P_N;
				iMax = P_N;
			}

			if (_weight_N_P > maxWeight)
			{
				maxWeight = _weight_N_P;
				iMax = N_P;
			}

			if (_weight_N_N > maxWeight)
			{
				maxWeight = _weight_N_N;
				iMax = N_N;
			}

			//만약 0이 나왔다면..초기화
			if (maxWeight == 0.0f)
			{
				_calculatedScale = _defaultScale;
				return;
			}

			switch (iMax)
			{
				case P_P:
					//|X|, |Y| 방향을 유지한다.
					_calculatedScale.x = _scale_Abs.x / _weight_Abs;
					_calculatedScale.y = _scale_Abs.y / _weight_Abs;

					break;

				case P_N:
					//|X| 방향 유지, -Y
					_calculatedScale.x = _scale_Abs.x / _weight_Abs;
					_calculatedScale.y = -_scale_Abs.y / _weight_Abs;
					break;

				case N_P:
					//-X, |Y| 방향 유지.
					_calculatedScale.x = -_scale_Abs.x / _weight_Abs;
					_calculatedScale.y = _scale_Abs.y / _weight_Abs;
					break;

				case N_N:
					//-X, -Y 방향 유지.
					_calculatedScale.x = -_scale_Abs.x / _weight_Abs;
					_calculatedScale.y = -_scale_Abs.y / _weight_Abs;
					break;
			}
		}
		/// <summary>
		/// Scale을 계산한다. SetTRS를 한 후 Lerp 연산 후에 호출하면 된다.
		/// </summary>
		public void CalculateScale_FromLerp()
		{
			//이전 연산에서 단 한번도 연산을 하지 않았다면, Scale을 그대로 default로 하자
			if (_nCal_P_P == 0 && _nCal_P_N == 0 && _nCal_N_P == 0 && _nCal_N_N == 0)
			{
				_calculatedScale = _defaultScale;
				return;
			}

			//LerpMatrix의 경우 Lerp와 Reset을 번갈아가면서 실행하며
			//특별한 가중치를 계산하진 않으므로 바로 가중치가 가장 높은 것을 따르기로 한다.

			float maxWeight = _weight_P_P;
			int iMax = P_P;

			if (_weight_P_N > maxWeight)
			{
				maxWeight = _weight_P_N;
				iMax = P_N;
			}

			if (_weight_N_P > maxWeight)
			{
				maxWeight = _weight_N_P;
				iMax = N_P;
			}

			if (_weight_N_N > maxWeight)
			{
				maxWeight = _weight_N_N;
				iMax = N_N;
			}

			// Unlike the Add path there is no zero-weight guard; if every group is 0, P_P is
			// chosen and the unsigned magnitudes are used.
			switch (iMax)
			{
				case P_P:
					//|X|, |Y| 방향을 유지한다.
					_calculatedScale.x = _scale_Abs.x;
					_calculatedScale.y = _scale_Abs.y;

					break;

				case P_N:
					//|X| 방향 유지, -Y
					_calculatedScale.x = _scale_Abs.x;
					_calculatedScale.y = -_scale_Abs.y;
					break;

				case N_P:
					//-X, |Y| 방향 유지.
					_calculatedScale.x = -_scale_Abs.x;
					_calculatedScale.y = _scale_Abs.y;
					break;

				case N_N:
					//-X, -Y 방향 유지.
					_calculatedScale.x = -_scale_Abs.x;
					_calculatedScale.y = -_scale_Abs.y;
					break;
			}
		}
	}

}
