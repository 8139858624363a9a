/*
 * Maps product names to store product ids and caches price data. GetPID indexes kApplePIDList on
 * the iPhone player and kGooglePIDList otherwise by the Name value, and GetNameFromPID reverses
 * that by linear search. HiveMgr.ResultDelegate feeds successful description results into
 * HandleInappDescriptionResult, which fills _pInfoDict. GetPurchaseResult reads single fields from
 * a purchase result parameter.
 */
using System.Collections.Generic;

public class PID
{
	public class PInfo
	{
		public string pid;
		public long amountMicros;
		public double amount;
		public string currencyCode;
	}
	public enum Name
	{
		kInvalid = -1,
		test1,
		test2,
		kProductCnt
	}
	public enum Market
	{
		apple,
		google
	}
	public enum PurchaseResult
	{
		PID,
		APPLE_RECEIPT,
		GOOGLEPLAY_SIGNATURE,
		GOOGLEPLAY_RECEIPT
	}
    public const string kAndroidPackageName = "com.ralratia.warofcrown.android.google.global.normal";
    public const string kiOSBundleIdentifier = "com.ralratia.warofcrown.ios.apple.global.normal";
    public static readonly string[] kGooglePIDList = new string[]
    {
        "com.ralratia.warofcrown.android.google.global.normal.test1",
        "com.ralratia.warofcrown.android.google.global.normal.test2"
    };
    public static readonly string[] kApplePIDList = new string[]
    {
        "com.ralratia.warofcrown.ios.apple.global.normal.test1",
        "com.ralratia.warofcrown.ios.apple.global.normal.test2"
    };
    /// <summary>
    /// Price info keyed by pid string, filled only from description results.
    /// </summary>
    private static Dictionary<string, PID.PInfo> _pInfoDict = new Dictionary<string, PID.PInfo>();
    public static PID.Name GetNameFromPID(string pid)
    {
        PID.Name pName = PID.Name.kInvalid;
        // The bound 2 equals kProductCnt, so both products are checked. An unmatched id, such as
        // the empty string, returns kInvalid after logging.
        for (int i = 0; i < 2; i++)
        {
            PID.Name candidate = (PID.Name)i;
            if (PID.GetPID(candidate) == pid)
            {
                pName = candidate;
                break;
            }
        }
        if (pName == PID.Name.kInvalid)
        {
            UnityEngine.Debug.LogError("pName == Name.kInvalid");
        }
        return pName;
    }
    public static string GetPID(PID.Name productName)
    {
        int index = (int)productName;
        // kInvalid (-1), kProductCnt (2) and any other out-of-range value give the empty string,
        // which PurchaseRalratia.InappPurchase checks for.
        if (0 <= index && index < 2)
        {
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                return PID.kApplePIDList[(int)productName];
            }
            return PID.kGooglePIDList[(int)productName];
        }
        return string.Empty;
    }
    public static void HandleInappDescriptionResult(C2SModule.Parameter resultArg)
    {
        // Any exception is swallowed, including a missing "list" key or a list whose items are not
        // dictionaries.
        try
        {
            PID.HandleInappDescriptionResult(resultArg["list"] as System.Collections.Generic.List<object>);
        }
        catch (System.Exception)
        {
        }
    }
    private static void HandleInappDescriptionResult(List<object> list)
    {
        try
        {
            foreach (Dictionary<string, object> current in list)
            {
                PID.PInfo pInfo = new PID.PInfo();
                pInfo.pid = (current["pid"] as string);
                long longSample = 0L;
                // amountMicros may arrive as a boxed long or as a string. Any other boxed type
                // makes the as-cast yield null, which Convert.ToInt64 turns into 0.
                if (current["amountMicros"].GetType() == longSample.GetType())
                {
                    pInfo.amountMicros = (long)current["amountMicros"];
                }
                else
                {
                    pInfo.amountMicros = System.Convert.ToInt64(current["amountMicros"] as string);
                }
                // Micros to currency units: 1990000 becomes 1.99.
                pInfo.amount = (double)pInfo.amountMicros / 1000000.0;
                pInfo.currencyCode = (current["currencyCode"] as string);
                // Add throws on a pid that is already cached. The catch then stops processing the
                // rest of the list.
                PID._pInfoDict.Add(pInfo.pid, pInfo);
            }
        }
        catch (System.Exception)
        {
        }
    }
    public static string GetPurchaseResult(PID.PurchaseResult resultType, C2SModule.Parameter resultArg)
    {
        string result = string.Empty;
        // A null result, and any type not handled below such as APPLE_RECEIPT, yields the empty
        // string.
        if (resultArg == null)
        {
            return result;
        }

        switch (resultType)
        {
            case PurchaseResult.PID:
                result = (resultArg["pid"] as string);
                break;
            case PurchaseResult.GOOGLEPLAY_SIGNATURE:
                result = ((resultArg["receipt"] as System.Collections.Generic.Dictionary<string, object>)["GOOGLEPLAY_SIGNATURE"] as string);
                break;
            case PurchaseResult.GOOGLEPLAY_RECEIPT:
                result = ((resultArg["receipt"] as System.Collections.Generic.Dictionary<string, object>)["GOOGLEPLAY_RECEIPT"] as string);
                break;
        }
        return result;
    }
    public static PID.Market GetMarket()
    {
        return PID.Market.google;
    }
}
