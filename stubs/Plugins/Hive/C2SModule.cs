// Stand-in for the Hive SDK (sign-in, promotion and in-app purchase service): C2SModule, its request
// calls (Sns, Promotion), their parameter / error types and callback delegates. Requests are answered
// at once, on the caller's thread, by HiveMain's local stand-in service: sign-in gives the local guest
// account, purchases answer unpaid.
using System.Collections.Generic;

public static class C2SModule
{
	/// <summary>Which request a result answers.</summary>
	public enum Api
	{
		Initialize,
		Base_HivePlatformLoginOrGuestLogin,
		UserInfo__OR__Friend_List,
		Promotion_Show,
		Purchase_Get_ItemDescription,
		Purchase_RestoreAndFinish,
		Purchase
	}

	/// <summary>Request arguments and result values, keyed by name (values as the JSON reader gives them).</summary>
	public class Parameter : Dictionary<string, object>
	{
	}

	public class Error
	{
		public enum Code
		{
			NotInitialized,
			NotSignedIn,
			NotFound,
			NotSupported,
			InProgress,
			PurchaseCancelled,
			PurchaseFailed
		}

		public Code code;
		public string message;

		public Error(Code code, string message)
		{
			this.code = code;
			this.message = message;
		}

		public override string ToString()
		{
			return code + ": " + message;
		}
	}

	public delegate void ResultDelegate(Api api, Parameter arg, Error error);

	public delegate void CompletionHandler(Parameter arg, Error error);

	public static class Sns
	{
		/// <summary>
		/// Signs in: no type or type "guest" gives the local guest account, type "select" keeps the
		/// account named by currentVidData. The result goes to the Initialize result delegate as
		/// Base_HivePlatformLoginOrGuestLogin. False (with error) when the SDK is not initialized.
		/// </summary>
		public static bool Login(Parameter param, out Error error)
		{
			return HiveMain.Service.Login(param, out error);
		}

		/// <summary>Signs out; the handler gets an empty result.</summary>
		public static bool Logout(Parameter param, out Error error, CompletionHandler handler)
		{
			return HiveMain.Service.Logout(out error, handler);
		}

		/// <summary>
		/// Profile of the signed-in account (param "vid" absent or equal to it): the result's "list"
		/// holds one entry with uid, vid, nickName, profileImageURL and facebookId. Other accounts are
		/// not known here and answer NotFound. With no handler the result goes to the result delegate
		/// as UserInfo__OR__Friend_List.
		/// </summary>
		public static bool User(Parameter param, out Error error, CompletionHandler handler)
		{
			return HiveMain.Service.User(param, out error, handler);
		}
	}

	public static class Promotion
	{
		/// <summary>Shows nothing; answers Promotion_Show at once with the requested type, as closed.</summary>
		public static bool Show(Parameter param, out Error error)
		{
			return HiveMain.Service.ShowPromotion(param, out error);
		}
	}
}
