// Stand-in for the Hive SDK (sign-in, promotion and in-app purchase service): HiveMain, the game-facing
// entry points, and the local service behind C2SModule. Guest sign-in answers with the device's guest account
// (a vid made at the device's first sign-in and kept in its PlayerPrefs, or HiveMain.GuestVid where a test
// sets one; a fresh session token per sign-in). Platform sign-in answers with the device's platform account:
// a signed-in guest links its vid to a platform account that has none yet; where the platform account has
// a vid of its own (HiveMain.PlatformVid where a test sets one), a signed-in guest gets "select", and the
// select sign-in then signs into the platform account's vid (usedVidData). The sign-in is remembered between
// runs in PlayerPrefs, so the next Initialize reports a guest or platform auto-login (after a sign-out,
// "authorized": the Login screen offers the platform sign-in only). In-app purchase answers
// PurchaseFailed (unpaid) unless a test has set the next result; restore finds nothing. Promotion,
// home, terms and inquiry screens show nothing. Local push registrations are only kept in a table.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class HiveMain
{
	const string SignedInKey = "HiveStandIn.SignedIn";	// "guest", "platform", or "authorized" once signed out
	const string GuestVidKey = "HiveStandIn.GuestVid";
	const string PlatformVidKey = "HiveStandIn.PlatformVid";

	/// <summary>The guest account's vid where a test sets one; 0: the device's own guest account.</summary>
	public static long GuestVid;

	/// <summary>The device's guest vid: made at its first sign-in (100001 and up) and kept in its PlayerPrefs.</summary>
	static long DeviceGuestVid()
	{
		if (GuestVid != 0L) return GuestVid;
		string kept = PlayerPrefs.GetString(GuestVidKey);
		long vid;
		if (long.TryParse(kept, out vid)) return vid;
		vid = 100001L + new System.Random().Next(0, 899999);
		PlayerPrefs.SetString(GuestVidKey, vid.ToString());
		return vid;
	}

	/// <summary>The platform account's vid where a test sets one; 0: the device's own (none until its first platform sign-in).</summary>
	public static long PlatformVid;

	static long DevicePlatformVid()
	{
		if (PlatformVid != 0L) return PlatformVid;
		long vid;
		return long.TryParse(PlayerPrefs.GetString(PlatformVidKey), out vid) ? vid : 0L;
	}

	/// <summary>This device's id, reported by Initialize as "did".</summary>
	public static long DeviceId = 1L;

	/// <summary>A local push notification as registered.</summary>
	public sealed class LocalPush
	{
		public string title;
		public string body;
		public long seconds;
	}

	/// <summary>Local pushes registered and not unregistered, by id.</summary>
	public static readonly Dictionary<int, LocalPush> LocalPushes = new Dictionary<int, LocalPush>();

	public static bool UsePush = true;

	internal static readonly LocalService Service = new LocalService();

	public static bool SocialInitialize(C2SModule.ResultDelegate resultDelegate)
	{
		return Service.Initialize(resultDelegate);
	}

	/// <summary>
	/// The "select" sign-in result asks which account to keep: the handler gets the account being
	/// signed into (usedVidData) and the current one (currentVidData).
	/// </summary>
	public static void SnsLogin_Select(C2SModule.Parameter arg, HiveMgr.HiveChangeLoginResultCb cb)
	{
		if (cb == null) return;
		cb(VidOf(arg, "usedVidData"), VidOf(arg, "currentVidData"));
	}

	static long VidOf(C2SModule.Parameter arg, string key)
	{
		object data;
		if (arg == null || !arg.TryGetValue(key, out data)) return 0L;
		IDictionary<string, object> dict = data as IDictionary<string, object>;
		object vid;
		if (dict == null || !dict.TryGetValue("vid", out vid) || vid == null) return 0L;
		long result;
		return long.TryParse(vid.ToString(), out result) ? result : 0L;
	}

	/// <summary>Writes the error to the log and returns its text ("" for none).</summary>
	public static string Log(C2SModule.Error error)
	{
		if (error == null) return string.Empty;
		string text = error.ToString();
		Debug.Log("Hive: " + text);
		return text;
	}

	/// <summary>The parameter as JSON text ("" for none).</summary>
	public static string Log(C2SModule.Parameter arg)
	{
		return arg == null ? string.Empty : MiniJSON.Json.Serialize(arg);
	}

	public static void Sns_ShowHome()
	{
		Debug.Log("Hive: home screen (not shown by the stand-in)");
	}

	public static void Social_Show()
	{
		Debug.Log("Hive: terms screen (not shown by the stand-in)");
	}

	public static void Sns_ShowInquiry()
	{
		Debug.Log("Hive: inquiry screen (not shown by the stand-in)");
	}

	public static void PushDescription_UsePush(bool use)
	{
		UsePush = use;
	}

	public static void PushDescription_LocalRegister(int id, string title, string body, long seconds)
	{
		LocalPushes[id] = new LocalPush { title = title, body = body, seconds = seconds };
	}

	public static void PushDescription_LocalUnRegister(int id)
	{
		LocalPushes.Remove(id);
	}

	/// <summary>Answers Purchase: PurchaseFailed, or the result a test set with SetNextPurchaseResult.</summary>
	public static void InappPurchase(string pid, string additionalInfo)
	{
		Service.Purchase(pid, additionalInfo);
	}

	/// <summary>Answers Purchase_RestoreAndFinish: nothing to restore.</summary>
	public static void InappRestore()
	{
		Service.Restore();
	}

	public static void InappFinish()
	{
	}

	/// <summary>For tests only: the next InappPurchase answers success with this result.</summary>
	public static void SetNextPurchaseResult(C2SModule.Parameter result)
	{
		Service.NextPurchaseResult = result;
	}

	internal sealed class LocalService
	{
		C2SModule.ResultDelegate resultDelegate;
		long signedInVid;
		bool signedIn;
		string signedInType;
		internal C2SModule.Parameter NextPurchaseResult;

		public bool Initialize(C2SModule.ResultDelegate callback)
		{
			resultDelegate = callback;
			string remembered = PlayerPrefs.GetString(SignedInKey);
			C2SModule.Parameter arg = new C2SModule.Parameter();
			arg["isAuthorized"] = remembered.Length > 0;
			arg["did"] = DeviceId.ToString();
			arg["autoLoginType"] = remembered;
			Debug.Log("Hive: initialized" + (remembered == "authorized" ? ", signed out" : remembered.Length > 0 ? ", signing the " + remembered + " in again" : ", nobody signed in"));
			Answer(C2SModule.Api.Initialize, arg, null);
			return true;
		}

		public bool Login(C2SModule.Parameter param, out C2SModule.Error error)
		{
			if (resultDelegate == null)
			{
				error = new C2SModule.Error(C2SModule.Error.Code.NotInitialized, "SocialInitialize has not been called");
				return false;
			}
			error = null;

			object type;
			param = param ?? new C2SModule.Parameter();
			param.TryGetValue("type", out type);
			string answerType = "guest";
			long vid = DeviceGuestVid();
			if ("select".Equals(type))
			{
				// the user keeps the account being signed into
				answerType = "platform";
				long used = VidOf(param, "usedVidData");
				if (used != 0L) vid = used;
			}
			else if (!"guest".Equals(type))
			{
				answerType = "platform";
				long platform = DevicePlatformVid();
				if (platform == 0L)
				{
					// a platform account without a vid takes the signed-in guest's, else a new one
					platform = signedIn ? signedInVid : 100001L + new System.Random().Next(0, 899999);
					PlayerPrefs.SetString(PlatformVidKey, platform.ToString());
				}
				else if (signedIn && signedInType == "guest" && signedInVid != platform)
				{
					Debug.Log("Hive: platform account vid " + platform + " plays already: select");
					C2SModule.Parameter select = new C2SModule.Parameter();
					select["type"] = "select";
					select["currentVidData"] = new Dictionary<string, object> { { "vid", signedInVid.ToString() } };
					select["usedVidData"] = new Dictionary<string, object> { { "vid", platform.ToString() } };
					Answer(C2SModule.Api.Base_HivePlatformLoginOrGuestLogin, select, null);
					return true;
				}
				vid = platform;
			}

			signedIn = true;
			signedInVid = vid;
			signedInType = answerType;
			PlayerPrefs.SetString(SignedInKey, answerType);
			PlayerPrefs.Save();

			Debug.Log("Hive: " + answerType + " signed in, vid " + vid);
			C2SModule.Parameter arg = new C2SModule.Parameter();
			arg["type"] = answerType;
			arg["uid"] = vid.ToString();
			arg["vid"] = vid.ToString();
			arg["sessionToken"] = Guid.NewGuid().ToString("N");
			Answer(C2SModule.Api.Base_HivePlatformLoginOrGuestLogin, arg, null);
			return true;
		}

		public bool Logout(out C2SModule.Error error, C2SModule.CompletionHandler handler)
		{
			error = null;
			signedIn = false;
			signedInVid = 0L;
			signedInType = null;
			PlayerPrefs.SetString(SignedInKey, "authorized");	// signed out: the next Initialize asks for a platform sign-in
			PlayerPrefs.Save();
			if (handler != null) handler(new C2SModule.Parameter(), null);
			return true;
		}

		public bool User(C2SModule.Parameter param, out C2SModule.Error error, C2SModule.CompletionHandler handler)
		{
			error = null;
			C2SModule.Error answerError = null;
			C2SModule.Parameter arg = new C2SModule.Parameter();
			object asked;
			string askedVid = param != null && param.TryGetValue("vid", out asked) && asked != null ? asked.ToString() : null;

			if (!signedIn)
			{
				answerError = new C2SModule.Error(C2SModule.Error.Code.NotSignedIn, "no account is signed in");
			}
			else if (askedVid != null && askedVid != signedInVid.ToString())
			{
				answerError = new C2SModule.Error(C2SModule.Error.Code.NotFound, "no profile for vid " + askedVid);
			}
			else
			{
				Dictionary<string, object> profile = new Dictionary<string, object>();
				profile["uid"] = signedInVid.ToString();
				profile["vid"] = signedInVid.ToString();
				profile["nickName"] = "Guest";
				profile["profileImageURL"] = string.Empty;
				profile["facebookId"] = string.Empty;
				arg["list"] = new List<object> { profile };
			}

			if (handler != null) handler(arg, answerError);
			else Answer(C2SModule.Api.UserInfo__OR__Friend_List, arg, answerError);
			return true;
		}

		public bool ShowPromotion(C2SModule.Parameter param, out C2SModule.Error error)
		{
			error = null;
			C2SModule.Parameter arg = new C2SModule.Parameter();
			object type;
			if (param != null && param.TryGetValue("type", out type)) arg["type"] = type;
			Answer(C2SModule.Api.Promotion_Show, arg, null);
			return true;
		}

		public void Purchase(string pid, string additionalInfo)
		{
			C2SModule.Parameter result = NextPurchaseResult;
			NextPurchaseResult = null;
			if (result != null)
			{
				Answer(C2SModule.Api.Purchase, result, null);
				return;
			}
			C2SModule.Parameter arg = new C2SModule.Parameter();
			arg["pid"] = pid;
			Answer(C2SModule.Api.Purchase, arg, new C2SModule.Error(C2SModule.Error.Code.PurchaseFailed, "in-app purchase is not available (unpaid)"));
		}

		public void Restore()
		{
			Answer(C2SModule.Api.Purchase_RestoreAndFinish, new C2SModule.Parameter(), new C2SModule.Error(C2SModule.Error.Code.NotFound, "no purchase to restore"));
		}

		void Answer(C2SModule.Api api, C2SModule.Parameter arg, C2SModule.Error error)
		{
			if (resultDelegate != null) resultDelegate(api, arg, error);
		}
	}
}
