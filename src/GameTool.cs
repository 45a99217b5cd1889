/*
 * Static helpers shared across the game: Transform, Button, Vector3, int and string extensions,
 * number and time formatting, a network time fetch, weighted random draws, reflection field
 * gathering and a number-roll tween. GoldToString relies on UnitConversion and the suffix table.
 * GetServetTime and SetCallBack run coroutines through TaskManager. GetListByWeight recomputes
 * totals via CalculateWeight. The only field written after initialisation is isGetServerTiming,
 * which stops time requests from overlapping.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Random = UnityEngine.Random;
public static class GameTool
{
    /// <summary>
    /// Maps the number of divisions by 1000 to a suffix: 1 is thousands, 2 millions, 3 billions, 4
    /// trillions, then two-letter suffixes up to 60. GoldToString takes an int, whose maximum of
    /// about 2.1 billion reaches a count of at most 3.
    /// </summary>
    private static Dictionary<int, string> dicUnitAbbreviate = new Dictionary<int, string>()
        {
            {1,"K"},
            {2,"M"},
            {3,"B"},
            {4,"T"},
            {5,"aa"},
            {6,"ab"},
            {7,"ac"},
            {8,"ad"},
            {9,"ae"},
            { 10,"af"},
            {11,"ag"},
            { 12,"ah" },
            {13,"ai"},
            {14,"aj"},
            {15,"ak"},
            {16,"al"},
            {17,"am"},
            {18,"an"},
            {19,"ao"},
            {20,"ap"},
            {21,"aq"},
            {22,"ar"},
            { 23,"as" },
            {24,"at"},
            {25,"au"},
            {26,"av"},
            {27,"aw"},
            {28,"ax"},
            {29,"ay"},
            {30,"az"},
            {31,"ba"},
            {32,"bb"},
            {33,"bc"},
            {34,"bd"},
            {35,"be"},
            {36,"bf"},
            {37,"bg"},
            {38,"bh"},
            {39,"bi"},
            {40,"bj"},
            {41,"bk"},
            {42,"bl"},
            {43,"bm"},
            {44,"bn"},
            {45,"bo"},
            {46,"bp"},
            {47,"bq"},
            {48,"br"},
            {49,"bs"},
            {50,"bt"},
            {51,"bu"},
            {52,"bv"},
            {53,"bw"},
            { 54,"bx"},
            {55,"by"},
            {56,"bz"},
            {57,"ca"},
            {58,"cb"},
            {59,"cc"},
            {60,"cd"}

        };

    #region 扩展方法
    /// <summary>
    /// 获取子物体组件封装方法
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="transform"></param>
    /// <param name="n"></param>
    /// <returns></returns>
    public static T FindObj<T>(this Transform transform, string n)
    {
        // Transform.Find returns null when no child matches the path n, and GetComponent is then
        // called on null, so it throws.
        return transform.Find(n).GetComponent<T>();
    }

    /// <summary>
    /// 数值显示
    /// </summary>
    /// <param name="gold"></param>
    /// <returns></returns>
    public static string GoldToString(this int gold)
    {
        string value = "";
        int count = 0;
        // UnitConversion divides until the value is below 1000, so 1234567 becomes 1.234567 with
        // count 2, and the one-digit branch prints "1.23M".
        double valueTemp = UnitConversion(gold, ref count);
        if (count > 0)
        {
            var integerPart = System.Math.Floor(valueTemp);
            // The integer part's digit count sets the precision: 123.456 prints as "123K", 12.345
            // as "12.3K" and 1.2345 as "1.23K", so roughly three significant digits are shown.
            if (integerPart.ToString().Length >= 3)
            {
                value = string.Format("{0}{1}", integerPart.ToString(), dicUnitAbbreviate[count]);
            }
            else if (integerPart.ToString().Length == 2)
            {
                value = string.Format("{0}{1}", valueTemp.ToString("0.0"), dicUnitAbbreviate[count]);
            }
            else if (integerPart.ToString().Length == 1)
            {
                value = string.Format("{0}{1}", valueTemp.ToString("0.00"), dicUnitAbbreviate[count]);
            }
        }
        else
        {
            // Below 1000 nothing was divided and the value prints as a whole number, for example
            // "999".
            value = valueTemp.ToString("0");
        }
        return value;
    }

    /// <summary>
    /// 计算金币小写需要转化的倍数
    /// </summary>
    /// <param name="value"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    private static double UnitConversion(double value, ref int count)
    {
        // The recursion divides by 1000 and increments count until the value is below 1000;
        // callers must pass count starting at 0, since it is added to rather than set.
        if (value >= 1000)
        {
            count++;
            value /= 1000;
            value = UnitConversion(value, ref count);
        }
        return value;
    }

   
    static bool isGetServerTiming = false;
    /// <summary>
    /// 获取网路时间
    /// </summary>
    /// <param name="callBack"></param>
    public static void GetServetTime(Action<bool, DateTime> callBack)
    {
        // While a request is pending, further calls return at once and their callbacks are not
        // queued, so they never hear about that request.
        if (!isGetServerTiming)
        {
            isGetServerTiming = true;
            TaskManager.CreateTask(GetSeverTime(callBack), true);
        }

    }

    private static IEnumerator GetSeverTime(Action<bool, DateTime> callBack)
    {
        string url = "https://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            // The timeout is two seconds.
            www.timeout = 2;
            yield return www.SendWebRequest();

            // The flag is cleared before the result is checked, so a failed request also allows a
            // new one.
            isGetServerTiming = false;

            if (www.error != null || www.isNetworkError || www.isHttpError)
            {
                // On failure the callback receives false and the device's local time.
                callBack?.Invoke(false, System.DateTime.Now);
            }
            else
            {
                if (www.isDone && www.downloadHandler != null)
                {
                    // The first two characters of the response are skipped, and the rest is parsed
                    // as milliseconds added to the Unix epoch converted to local time.
                    string time = www.downloadHandler.text.Substring(2);
                    DateTime dtStart;
                    dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                    DateTime dt = dtStart.AddMilliseconds(Convert.ToDouble(time));
                    //因为采用香港的时间，所以要-8小时
                    DateTime newTime = dt.AddHours(-8);
                    //用当前App开启的时间和当前的时间作比较。
                    System.DateTime UtcTime = System.DateTime.UtcNow;
                    System.DateTime localTime = System.DateTime.Now;
                    // baseTime is UTC minus local time, so in a UTC+8 zone it is minus 8 hours and
                    // subtracting it adds 8 hours back to newTime.
                    TimeSpan baseTime = UtcTime - localTime;
                    DateTime serverTime = newTime - baseTime;

                    callBack(true, serverTime);
                }
            }
        }


    }
    /// <summary>
    /// 按钮点击封装
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="events"></param>
    /// <returns></returns>
    public static Button SetBtnFunc(this Button btn, System.Action events)
    {
        // Replaces listeners added from code earlier, so calling this twice on one button leaves a
        // single handler; the button is returned for chaining.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            // The button sound plays before the given action runs.
            SoundManager.getInstance.PlaySound(SoundName.Button);
            events();
        });
        return btn;
    }

    /// <summary>
    /// 世界坐标转UI坐标
    /// </summary>
    /// <param name="woldPos"></param>
    /// <returns></returns>
    public static Vector2 WorldToUI(this Vector3 woldPos)
    {
        // The point is projected through the main camera to screen space, then into the local
        // space of the GameManager's UIRoot, with the same camera passed for the conversion.
        Vector3 pos = Camera.main.WorldToScreenPoint(woldPos);
        Vector2 UGUIPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(SingletonMono<GameManager>.Instance.UIRoot, pos, Camera.main,
        out UGUIPos);
        return UGUIPos;
    }

    /// <summary>
    /// 16进制转颜色.
    /// </summary>
    /// <param name="hex">16进制字符串，格式为FFFFFF或者FFFFFFFF</param>
    public static Color HexToColor(string hex)
    {
        // Parsing starts at index 0, so the string must have no leading '#'. For example, "FF8000"
        // gives bytes 255, 128 and 0 with alpha 255, which become roughly (1, 0.5, 0, 1).
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        // A six-character string gets full alpha; eight characters or more read the fourth pair as
        // alpha.
        byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
        float red = r / 255f;
        float green = g / 255f;
        float blue = b / 255f;
        float alpha = a / 255f;
        return new Color(red, green, blue, alpha);
    }

    public static void SetCallBack(this UnityEngine.AI.NavMeshAgent nav, Transform trans, Action callBack)
    {
        // The check runs as a coroutine through TaskManager and tests the distance once per frame.
        TaskManager.CreateTask(YieldCheckNavCallBack(nav, trans, callBack), true);
    }
    private static IEnumerator YieldCheckNavCallBack(this UnityEngine.AI.NavMeshAgent nav, Transform trans, Action callBack)
    {
        // Distance is measured on the XZ plane, so a height difference between the agent's
        // destination and trans does not hold back the callback, which fires once they are within
        // 0.05 units.
        var distance = Vector3.Distance(new Vector3(nav.destination.x, 0, nav.destination.z), new Vector3(trans.position.x, 0, trans.position.z));
        while (distance > 0.05f)
        {
            distance = Vector3.Distance(new Vector3(nav.destination.x, 0, nav.destination.z), new Vector3(trans.position.x, 0, trans.position.z));
            yield return null;
        }
        callBack?.Invoke();
    }


    /// <summary>
    /// 初始化Transoform 坐标 角度 大小
    /// </summary>
    /// <param name="t"></param>
    public static void InitTrans(this Transform t)
    {
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    /// <summary>
    /// 获取相机某一定距离下的视野范围得到相机视野内的四个点
    /// </summary>
    /// <param name="cam"></param>
    /// <param name="distance"> 摄像机到平面的距离 </param>
    /// <returns> 四个点（左上，右上，左下，右下） </returns>
    public static Vector3[] GetCameraFovPositionByDistance(this Camera cam, float distance, Transform cameraTrans)
    {
        Vector3[] tempResult = new Vector3[4];
        // Example: a 60 degree field of view at distance 10 gives halfHeight 10 × tan(30°) ≈ 5.77,
        // and with aspect 16/9 a halfWidth ≈ 10.26.
        float halfFovInRadians = cam.fieldOfView * 0.5f * Mathf.Deg2Rad; // 视野一半对应的弧度
        float aspect = cam.aspect; // 相机视口宽高比

        float halfHeight = distance * Mathf.Tan(halfFovInRadians);
        float halfWidth = halfHeight * aspect;

        // 相机平面的左上角为原点，右方向为x轴，下方向为y轴

        Transform trans = cameraTrans;
        // 相机平面的左上角，原点
        tempResult[0] = trans.position - trans.right * halfWidth;
        tempResult[0] += trans.up * halfHeight;
        tempResult[0] += trans.forward * distance;

        // 右上角
        tempResult[1] = trans.position + trans.right * halfWidth;
        tempResult[1] += trans.up * halfHeight;
        tempResult[1] += trans.forward * distance;

        // 左下角
        tempResult[2] = trans.position - trans.right * halfWidth;
        tempResult[2] -= trans.up * halfHeight;
        tempResult[2] += trans.forward * distance;

        // 右下角
        tempResult[3] = trans.position + trans.right * halfWidth;
        tempResult[3] -= trans.up * halfHeight;
        tempResult[3] += trans.forward * distance;

        return tempResult;
    }

    /// <summary>
    /// True when any of the points is in the camera's view.
    /// </summary>
    public static bool IsVisible(Camera camera, Vector3[] worldPositions)
    {
        // Each point is multiplied by the culling matrix into clip space, and it counts as visible
        // when x, y and z all lie strictly between -w and w. The method returns at the first such
        // point and gives false for an empty array.
        var viewportMatrix = camera.cullingMatrix;
        foreach (var worldPosition in worldPositions)
        {
            var refPoint = (Vector4)worldPosition;
            // Setting w to 1 makes the translation part of the matrix apply to the point.
            refPoint.w = 1;

            var result = viewportMatrix * refPoint;

            //前一个判断相机前面，后一个判断相机可视区域
            if ((result.w > result.x && -result.w < result.x && result.w > result.y && -result.w < result.y &&
                result.w > result.z && -result.w < result.z))
            {
                return true;
            }
            else
            {
                continue;
            }
        }
        return false;
    }

    /// <summary>
    /// 封装旋转两位float转string
    /// </summary>
    /// <param name="from"></param>
    /// <returns></returns>
    public static string Vector3ToString(this Vector3 from)
    {
        // Both this and parsing use the invariant culture, so a comma decimal separator cannot
        // break the round trip.
        string x = ((float)System.Math.Round(from.x, 2)).ToString(CultureInfo.InvariantCulture);
        string y = ((float)System.Math.Round(from.y, 2)).ToString(CultureInfo.InvariantCulture);
        string z = ((float)System.Math.Round(from.z, 2)).ToString(CultureInfo.InvariantCulture);
        // Example: (1.236, -5, 0) gives "1.24,-5,0", which StringToVector3 reads back.
        return $"{x},{y},{z}";
    }

    public static Vector3 StringToVector3(this string from)
    {
        // The input needs at least three comma-separated numbers: fewer throws, extra parts are
        // ignored and a non-numeric part throws a FormatException.
        var parts = from.Split(',');
        return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
    }

    #endregion

    #region 封装方法
    public static string PointNameFirst(this string pointName, bool isLevel)
    {
        if (isLevel)
        {
            // Example: "Shop" with isLevel true gives "Shop_First_Level", otherwise "Shop_First".
            return pointName + "_First_Level";
        }
        return pointName + "_First";
    }

    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
    {
        // Atan2 of the cross product's component along n and the dot product gives a signed angle
        // from -180 to 180 degrees. For v1 = right, v2 = forward and n = up, the cross product is
        // down, giving -90.
        return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// 拆分列表
    /// </summary>
    /// <param name="info"></param>
    /// <param name="sep"></param>
    /// <param name="list"></param>
    public static void SplitListInfo(string info, char sep, out List<int> list)
    {
        list = new List<int>();
        int number = 0;
        string[] strs = info.Split(sep);
        for (int i = 0; i < strs.Length; i++)
        {
            // Empty and non-numeric entries are skipped: "1,,x,3" split on ',' gives [1, 3].
            if (!string.IsNullOrEmpty(strs[i]) && int.TryParse(strs[i], out number))
                list.Add(number);
        }
    }

    /// <summary>
	/// 转换数据文件字典数据格式
	/// </summary>
	/// <param name="infoKey"></param>
	/// <param name="infoValue"></param>
	/// <param name="sepKey"></param>
	/// <param name="sepValue"></param>
	/// <param name="dic"></param>
	public static void SplitDicInfo(string infoKey, string infoValue, char sepKey, char sepValue, out Dictionary<int, int> dic)
    {
        dic = new Dictionary<int, int>();
        int keyT = 0, valueT = 0;
        // Keys and values are paired by position, so "1,2" and "10,20" give {1:10, 2:20}. The
        // value string must have at least as many entries as the key string. A pair where either
        // side fails to parse is skipped, and a repeated key keeps its last value.
        string[] strsKey = infoKey.Split(',');
        string[] strsValue = infoValue.Split(',');
        for (int i = 0; i < strsKey.Length; i++)
        {
            if (!string.IsNullOrEmpty(strsKey[i]) && int.TryParse(strsKey[i], out keyT) && int.TryParse(strsValue[i], out valueT))
                dic[keyT] = valueT;
        }
    }

    /// <summary>
    /// 根据权重获取抽取的id
    /// </summary>
    /// <param name="listId"></param>
    /// <param name="listWeight"></param>
    /// <param name="count"></param>
    /// <param name="canRepeat"></param>
    /// <returns></returns>
    public static List<int> GetRandomIdByWeight(List<int> listId, List<int> listWeight, int count, bool canRepeat)
    {
        // Returns null when there are no ids, the two lists differ in length, count exceeds the
        // number of ids, or count is not positive.
        if (listId == null || listId.Count != listWeight.Count || listId.Count < count || count <= 0)
            return null;

        List<int> result = new List<int>();


        int totalWeight = 0;
        List<int> listAllId = new List<int>();
        int weightTemp = 0;
        for (int i = 0; i < listWeight.Count; i++)
        {
            weightTemp = listWeight[i];
            totalWeight += weightTemp;
            // Each id is copied into the pool once per unit of weight: ids [7, 9] with weights [1,
            // 3] give the pool [7, 9, 9, 9], so 9 is drawn with probability 3/4. A weight of zero
            // or less adds no copies.
            for (int j = 0; j < weightTemp; j++)
            {
                listAllId.Add(listId[i]);
            }
        }
        // This reseeds UnityEngine.Random, which is global, so it also changes the sequence seen
        // by every other caller.
        Random.InitState((int)System.DateTime.Now.Ticks);
        int randomN = 0;
        for (int k = 0; k < count; k++)
        {
            // An emptied pool ends the draw early, with fewer ids than asked for.
            if (listAllId.Count == 0)
            {
                break;
            }
            randomN = Random.Range(0, listAllId.Count);
            int id = listAllId[randomN];
            result.Add(id);
            if (!canRepeat)
            {
                // Removing every copy of the id prevents repeats.
                listAllId.RemoveAll((o) => o == id);
            }
        }
        return result;
    }

    private static int GetRandomSeed()
    {
        byte[] bytes = new byte[4];
        System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
        rng.GetBytes(bytes);
        // The four random bytes become a signed int, so the seed may be negative.
        return BitConverter.ToInt32(bytes, 0);
    }

    /// <summary>
    /// 时间显示格式化
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string TimeToString(this int time)
    {
        // Example: 90061 seconds shows only the days as "1天", 3725 shows "01:02:05" and 125 shows
        // "02:05".
        TimeSpan ts = new TimeSpan(0, 0, time);
        string str;
        if (ts.TotalDays >= 1)
        {
            str = string.Format("{0}天", ts.Days);
        }
        else if (ts.TotalHours >= 1)
        {
            str = ts.ToString("hh':'mm':'ss");
        }
        else
        {
            str = ts.ToString("mm':'ss");
        }
        return str;
    }

    /// <summary>
    /// 获取类型所有字段
    /// </summary>
    /// <param name="type"></param>
    /// <param name="dicInfo"></param>
    public static void GetAllFieldInfo(Type type, Dictionary<string, FieldInfo> dicInfo)
    {
        if (dicInfo == null)
            dicInfo = new Dictionary<string, FieldInfo>();
        // GetFields on a type does not return private fields declared in its base types, so the
        // method recurses up the BaseType chain. Base fields are visited last and overwrite
        // same-named entries from derived types.
        FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        for (int i = 0; i < fieldInfos.Length; i++)
        {
            dicInfo[fieldInfos[i].Name] = fieldInfos[i];
        }
        if (type.BaseType != null)
            GetAllFieldInfo(type.BaseType, dicInfo);
    }

    #region GetListByWeight
    /// <summary>
    /// 根据权重获取抽奖结果
    /// </summary>
    /// <typeparam name="K"></typeparam>
    /// <param name="dicWeight"></param>
    /// <param name="count"></param>
    /// <param name="isReset">放回结束后再抽  重复的为一组结果</param>
    /// <returns></returns>
    public static Dictionary<K, int> GetListByWeight<K>(Dictionary<K, int> dicWeight, int count, bool isReset)
    {
        // Without isReset the dictionary is copied, so removing drawn keys leaves the caller's
        // dictionary intact. With isReset the draw is with replacement and the caller's dictionary
        // is only read.
        if (!isReset)
        {
            dicWeight = new Dictionary<K, int>(dicWeight);
        }
        Dictionary<K, int> dicResults = new Dictionary<K, int>();

        var totalWeight = CalculateWeight(dicWeight);
        float totalWeightTemp = 0;
        int randomN = 0;
        for (int k = 0; k < count; k++)
        {
            // Random.Range with ints excludes the maximum, so randomN runs from 0 to total minus
            // 1. With weights {A:2, B:3}, the cumulative walk maps 0 and 1 to A and 2 to 4 to B.
            randomN = Random.Range(0, totalWeight);
            totalWeightTemp = 0;
            foreach (KeyValuePair<K, int> item in dicWeight)
            {
                totalWeightTemp += item.Value;
                if (randomN < totalWeightTemp)
                {
                    // The result counts how often each key was drawn; without replacement each
                    // count is 1.
                    if (!dicResults.ContainsKey(item.Key))
                        dicResults[item.Key] = 0;
                    dicResults[item.Key] += 1;

                    if (isReset)
                    {
                        break;
                    }
                    else
                    {
                        // The loop breaks right after the removal, so the foreach never continues
                        // over the changed dictionary. Once every key is removed the walk finds
                        // nothing, and further draws add no entries.
                        dicWeight.Remove(item.Key);
                        totalWeight = CalculateWeight(dicWeight);
                        break;
                    }
                }
            }
        }
        return dicResults;
    }

    /// <summary>
    /// 计算权重值
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="dicWeight"></param>
    /// <returns></returns>
    private static int CalculateWeight<T>(Dictionary<T, int> dicWeight)
    {
        // Sums every weight; GetListByWeight calls it again after each removal.
        int total = 0;
        foreach (var item in dicWeight)
        {
            total += item.Value;
        }
        return total;
    }
    #endregion
    #region 动效
    /// <summary>
    /// 播放数字滚动 动效
    /// </summary>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    /// <param name="time"></param>
    /// <param name="lblText"></param>
    public static void PlayNumberRollTween(float oldValue, int newValue, float time, Text lblText = null)
    {
        // The sound plays even without a label.
        SoundManager.getInstance.PlaySound(SoundName.NumberRoll);
        float value = oldValue;
        // A local float is tweened linearly from oldValue to newValue over the given seconds, and
        // each update writes its floor to the label. Going from 0 to 100 over 2 seconds shows "50"
        // at the midpoint. The tween is killed automatically when it completes.
        DOTween.To(() => value, delegate (float x)
        {
            value = x;
            if (lblText != null)
            {
                lblText.text = $"{System.Math.Floor(value)}";
            }
        }, newValue, time).SetEase(Ease.Linear).SetAutoKill(true);
    }
    #endregion
    #endregion
}
