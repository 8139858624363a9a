/*
 * Static helpers shared across the client, reachable as Util or through its base
 * ClientUtilityDefine. They cover string and number conversion, NGUI color tags and event
 * parameters, percentages, platform folder names, transform orientation, reflection-based
 * component copying, layer assignment and duration text.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class Util : ClientUtilityDefine
{

}

public class ClientUtilityDefine
{
    // STRING ----------------------------------------------------------------------------

    public static int ConvertStrToInt(string str) { return Convert.ToInt32(str); }

    /// <summary>
    /// Appends to the list without clearing it; each piece must parse as an int or Convert.ToInt32
    /// throws, so "1,2,3" split on ',' adds 1, 2 and 3.
    /// </summary>
    public static bool ConvertStrToIntArray(string str, char splitChar, ref List<int> intList)
    {
        string[] sArr = str.Split(splitChar);
        if (sArr.Length < 1) return false;
        for (int i = 0; i < sArr.Length; i++)
        {
            int ii = Convert.ToInt32(sArr[i]);
            intList.Add(ii);
        }
        return true;
    }

    public static EventDelegate.Parameter MakeParameter(UnityEngine.Object _value, Type _type)
    {
        EventDelegate.Parameter parm = new EventDelegate.Parameter();
        parm.obj = _value;
        parm.expectedType = _type;
        return parm;
    }

    public static EventDelegate.Parameter MakeParameter(UnityEngine.Object _value, string _field)
    {
        EventDelegate.Parameter parm = new EventDelegate.Parameter();
        parm.obj = _value;
        parm.field = _field;
        return parm;
    }

    /// <summary>
    /// Null or empty text counts as one line; otherwise lines are counted by newlines, so "a\nb"
    /// gives 2.
    /// </summary>
    public static int GetTextLineCount(string _text)
    {
        if (_text == null || _text.Length == 0)
            return 1;

        string[] line = _text.Split('\n');
        return line.Length;
    }

    /// <summary>
    /// Pads with trailing newlines up to the maximum: "a" with a maximum of 3 gains two, while text
    /// already at or over the maximum is left unchanged.
    /// </summary>
    public static void ArrangeTextByMaxLineCount(ref string _text, int _maxLineCount)
    {
        int lineCount = Util.GetTextLineCount(_text);
        if (lineCount < _maxLineCount)
        {
            for (int i = 0; i < (_maxLineCount - lineCount); ++i)
            {
                _text += "\n";
            }
        }
    }
    /// <summary>
    /// Wraps the text in an NGUI color tag built from two-digit hex channels and ignores alpha: (1,
    /// 0.5, 0) gives 255, 127 and 0, so the result is "[FF7F00]text[-]".
    /// </summary>
    public static string ConvertColorString(string _string, Color _color)
    {
        string r = string.Format("{0:X}", (int)(_color.r * 255));
        string g = string.Format("{0:X}", (int)(_color.g * 255));
        string b = string.Format("{0:X}", (int)(_color.b * 255));

        r = r.ToString().PadLeft(2, '0');
        g = g.ToString().PadLeft(2, '0');
        b = b.ToString().PadLeft(2, '0');

        return "[" + r + g + b + "]" + _string + "[-]";
    }
    /// <summary>
    /// A zero on either side returns 0 instead of dividing by zero; 3 of 4 gives 75. The uint
    /// overload works the same way.
    /// </summary>
    public static float GetPercentage(int currentV, int targetV)
    {
        if (currentV == 0 || targetV == 0)
            return 0.0f;

        float ratioF = (float)currentV / (float)targetV;
        ratioF *= 100f;

        return ratioF;
    }

    public static float GetPercentage(uint currentValue, uint targetValue)
    {
        if (currentValue == 0 || targetValue == 0)
            return 0.0f;

        float ratioF = (float)currentValue / (float)targetValue;
        ratioF *= 100f;

        return ratioF;
    }

    public static string StringBuild(params object[] _obj)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < _obj.Length; ++i)
        {
            sb.Append(_obj[i]);
        }
        return sb.ToString();
    }

    // === Platform ===
    public static string GetPlatformFolderForAssetBundles()
    {
        // Any other platform, the editor included, yields null.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            case RuntimePlatform.WindowsWebPlayer:
            case RuntimePlatform.OSXWebPlayer:
                return "WebPlayer";
            case RuntimePlatform.WindowsPlayer:
                return "Windows";
            case RuntimePlatform.OSXPlayer:
                return "OSX";
            default:
                return null;
        }
    }

    // Utility Function
    // 해당 게임오브젝트의 localspace 를 이용하여 방향을 체크한다.
    // UnityEngine.mathf.atan2(x, z) * 57.29578f 을 하면 각도가 된다.
    public static float GetRotationFromTwoVector(Transform _orgTransform, Vector3 _targetPos)
    {
        if (_orgTransform == null)
            return 0.0f;

        // The target is moved into the transform's local space, so the result is the signed yaw in
        // degrees, with 57.29578 degrees per radian: straight ahead gives 0, the local right 90
        // and behind 180.
        Vector3 result = _orgTransform.InverseTransformPoint(_targetPos);
        float angle = Mathf.Atan2(result.x, result.z) * 57.29578f;

        return angle;
    }

    public static void LookAtTarget(Transform _org, Transform _target)
    {
        if (_org == null || _target == null)
            return;

        Vector3 targetTemp = Vector3.zero;
        targetTemp = _target.position;
        // Using the origin's own height limits the turn to yaw only.
        targetTemp.y = _org.position.y;
        _org.LookAt(targetTemp);
    }

    /// <summary>
    /// Only public fields are copied by reflection; properties and private serialized fields keep
    /// their defaults on the new component.
    /// </summary>
    public static T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        System.Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (System.Reflection.FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }
        return copy as T;
    }

    /// <summary>
    /// Copies into an existing component instead, which must be of the original's runtime type for
    /// the field writes to succeed.
    /// </summary>
    public static T CopyComponent<T>(T original, Component copy) where T : Component
    {
        System.Type type = original.GetType();
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (System.Reflection.FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }
        return copy as T;
    }

    /// <summary>
    /// Objects that carry a Camera keep their layer, but their children are still visited.
    /// </summary>
    public static void SetLayerRecursive(Transform t, int layer)
    {
        GameObject g = t.gameObject;
        Camera cam = g.GetComponent<Camera>();
        if (cam == null)
        {
            g.layer = layer;
        }

        foreach (Transform child in t)
        {
            SetLayerRecursive(child, layer);
        }
    }

    /// <summary>
    /// Splits minutes into days, hours and minutes and omits zero parts: 1505 gives 1 day with 65
    /// minutes left, so 1 hour and 5 minutes; 0 gives an empty string.
    /// </summary>
    public static string GetTimeString(int minuteTime)
    {
        string returnStr = string.Empty;

        int day = minuteTime / 1440;
        int hour = minuteTime % 1440;

        int tHour = hour / 60;
        int rHour = hour % 60;

        if (day > 0)
            returnStr = day.ToString() + Localization.Get("Day") + " ";

        if (tHour > 0)
            returnStr += tHour.ToString() + Localization.Get("Hour") + " ";

        if (rHour > 0)
            returnStr += rHour.ToString() + Localization.Get("Minute");

        return returnStr;
    }

    // 문자열 ASCII Code 변환
    public static long GetASCIICode( string str )
    {
        // Concatenates a leading 1 with each character's unpadded decimal code, so "AB" becomes 1,
        // 65 and 66, which gives 16566. Strings long enough to exceed a long make Convert.ToInt64
        // throw OverflowException.
        string result = "1";

        for (int i = 0; i < str.Length; ++i)
        {
            char c = str[i];

            int num = Convert.ToInt32(c);
            string strNum = num.ToString("D" + 3 );
            result += num.ToString();
        }

        return Convert.ToInt64(result);
    }

    public static string GetCOUNTRY_CODE( short value )
    {
        // Values with no defined enum name print as their number.
        EN_COUTRY_CODE_FLAG.COUTRY_CODE coutry_code = (EN_COUTRY_CODE_FLAG.COUTRY_CODE)value;
        return coutry_code.ToString();
    }
}
