/*
 * Holds the app version strings, a demo flag and a table of random validation keys shared by one
 * static instance. RequestAddableModifierTypes hands each modifier type a key from that table, and
 * IsAddableModifier and GetNextModifierID check a key against the same table before a new modifier
 * ID is drawn. The keys are made fresh when the instance is built, so a key only matches within
 * the same run. IsMakeIDValid caps clip and control parameter counts only when IsDemo is true.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AnyPortrait
{
	public class apVersion
	{
		/// <summary>
		/// GetNextModifierID calls this to learn whether a candidate ID is already taken.
		/// </summary>
		public delegate bool FUNC_IS_ID_EXIST(int uniqueID);
		public delegate void FUNC_REQUEST_ADDABLE_MODIFIER(int[] modifierTypes, int[] validationKey, string[] names);

		/// <summary>
		/// Built during static initialization; the constructor fills both key tables before any
		/// lookup can run.
		/// </summary>
		private static apVersion _instance = new apVersion();
		public static apVersion I
		{
			get
			{
				return _instance;
			}
		}

		public int APP_VERSION_INT
		{
			get
			{
				return 116;
			}
		}
		
		public string APP_VERSION_SHORT
		{
			get
			{
				return "1.1.6";
			}
		}
		
		public string APP_VERSION
		{
			get
			{
				return "AnyPortrait " + "v1.1.6 [20190419]";
			}
		}

		public string APP_VERSION_NUMBER_ONLY
		{
			get
			{
				return "v1.1.6 [20190419]";
			}
		}

		public bool IsDemo
		{
			get
			{
				//Release : false, Demo : true
				return false;	
			}
		}

		//"49개"의 키를 만들어서 ModifierType에 대한 키 체크를 하자
		private Dictionary<int, int> _keySet_Release = new Dictionary<int, int>();
		private Dictionary<int, int> _keySet_Demo = new Dictionary<int, int>();
		
		private apVersion()
		{
			InitValidationKeys();
		}

		private void InitValidationKeys()
		{
			if(_keySet_Release == null)
			{
				_keySet_Release = new Dictionary<int, int>();
			}
			if(_keySet_Demo == null)
			{
				_keySet_Demo = new Dictionary<int, int>();
			}

			_keySet_Release.Clear();
			_keySet_Demo.Clear();

			// Makes 49 entries with indices 0 to 48, matching the % 49 in the lookups. The int
			// Random.Range excludes its max, so release keys fall in 500000..899999 and demo keys
			// in 100000..299999, and the two never collide.
			for (int i = 0; i < 49; i++)
			{
				//키는 500000 부터 900000까지
				_keySet_Release.Add(i, UnityEngine.Random.Range(500000, 900000));
				//키도 Release / Demo가 있으며, Demo일땐 100000~300000 사이의 값이 나온다.
				_keySet_Demo.Add(i, UnityEngine.Random.Range(100000, 300000));
			}
		}


		//Get 방식 변경
		private enum VALIDATION_RESULT
		{
			NotValid = 0,
			ReleaseKey = 1,
			DemoKey = 2
		}


		private VALIDATION_RESULT IsValidKey(int keyHint, int keyOffset, int savedValidationKey)
		{
			// For example, keyHint 3 with offset 17 gives |3 + 17 + 105| = 125, and 125 % 49 = 27.
			int iKey = Mathf.Abs(keyHint + keyOffset + 105) % 49;
			// The release table is checked first, though the two ranges cannot both match.
			if (_keySet_Release[iKey] == savedValidationKey)
			{
				return VALIDATION_RESULT.ReleaseKey;
			}
			else if (_keySet_Demo[iKey] == savedValidationKey)
			{
				return VALIDATION_RESULT.DemoKey;
			}

			return VALIDATION_RESULT.NotValid;
		}

		private int GetValidationKey(int keyHint, int keyOffset, bool isDemoData)
		{
			int iKey = Mathf.Abs(keyHint + keyOffset + 105) % 49;
			if(isDemoData)
			{
				return _keySet_Demo[iKey];
			}
			else
			{
				return _keySet_Release[iKey];
			}
		}



		public void RequestAddableModifierTypes(FUNC_REQUEST_ADDABLE_MODIFIER funcResult)
		{
			int[] modifierTypes = new int[] {
				(int)apModifier.MODIFIER_TYPE.Transform_Controller, 
				(int)apModifier.MODIFIER_TYPE.Transform_AnimClip,
				(int)apModifier.MODIFIER_TYPE.Morph_Controller,
				(int)apModifier.MODIFIER_TYPE.Morph_AnimClip,
				(int)apModifier.MODIFIER_TYPE.Rigging,
				(int)apModifier.MODIFIER_TYPE.Physic
			};

			int[] validationKeys = new int[modifierTypes.Length];
			for (int i = 0; i < validationKeys.Length; i++)
			{
				bool isDemo = false;
				// While IsDemo returns false, every type here gets a release key.
				if (IsDemo && modifierTypes[i] == (int)apModifier.MODIFIER_TYPE.Physic)//<<[Demo]
				{
					isDemo = true;
				}

				// Offset 17 must match the one in IsAddableModifier, or the index and key would
				// differ.
				validationKeys[i] = GetValidationKey(modifierTypes[i], 17, isDemo);
			}


			string[] names = new string[] {
				"Transform (Controller)", 
				"Transform (Animation)",
				"Morph (Controller)",
				"Morph (Animation)",
				"Rigging",
				"Physic"
			};

			// The three arrays are parallel: index i of each describes the same modifier.
			funcResult(modifierTypes, validationKeys, names);
			
		}

		public bool IsAddableModifier(int modifierType, int validationKey)
		{
			// A demo key counts as not addable, just like an unknown key.
			return IsValidKey(modifierType, 17, validationKey) == VALIDATION_RESULT.ReleaseKey;
		}
		
		//Key를 체크한 후 ID를 새로 만든다.
		public int GetNextModifierID(int modifierType, int validationKey, FUNC_IS_ID_EXIST funcExist)
		{
			if(!IsAddableModifier(modifierType, validationKey))
			{
				Debug.LogError("Demo Violation");
				return -1;
			}

			int loopCount = 0;
			// Up to 101 random draws in 100..9999999 before falling back.
			while(loopCount <= 100)
			{
				//ID를 검색해서 등록되지 않은 ID를 찾는다.
				int newID = UnityEngine.Random.Range(100, 10000000);

				if(funcExist(newID))
				{
					//존재한다면 continue
				}
				else
				{
					return newID;
				}
				loopCount += 1;
			}

			//O 안나옴..
			for (int i = 10; i < 1000; i++)
			{
				// The fallback tries 10 through 999 in order and returns the first free one.
				int newID = i;
				if (funcExist(newID))
				{
					//존재한다면 continue
				}
				else
				{
					return newID;
				}
			}

			// -1 is returned both for a rejected key and when no free ID is found.
			return -1;
		}
		
		/// <summary>
		/// Demo 버전 제한 : 파일 생성은 가능하지만, 전체 클립이나 전체 파라미터 ID 생성을 금지한다.
		/// </summary>
		/// <param name="target"></param>
		/// <param name="numObjects"></param>
		/// <returns></returns>
		public bool IsMakeIDValid(apIDManager.TARGET target, int numObjects)
		{
			if(!IsDemo)
			{
				return true;
			}

			// In demo mode these two targets are refused once numObjects reaches 2; other targets
			// always pass.
			if(target == apIDManager.TARGET.AnimClip || target == apIDManager.TARGET.ControlParam)
			{
				if (numObjects >= 2)
				{
					return false;
				}
			}
			return true;
		}
	}

}
