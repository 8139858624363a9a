/// <summary>
/// Static bridge between the game and the C2SModule SDK. Init resets the state to Invalid and hands
/// ResultDelegate to HiveMain.SocialInitialize. Later results arrive in ResultDelegate, which
/// switches on the Api value, updates the shared static fields of HiveData (state, vid, uid,
/// session token, did), and then forwards the same call to every callback registered with
/// RegisterHiveResultCb. Login, logout, user-info and promotion methods only send requests to
/// C2SModule.Sns or C2SModule.Promotion; their outcomes come back through ResultDelegate or a
/// per-call completion handler. _hiveInitResultCb fires once start-up has decided a state, and
/// _userInfoCallback holds one pending user-info request at a time.
/// </summary>
public class HiveMgr
{
    
	public delegate void HiveInitResultCb();
	/// <summary>
	/// Observers keyed by owner. ResultDelegate calls each of them with the raw api, arg and error
	/// after its own handling, so they see HiveData already updated for that result.
	/// </summary>
	private static System.Collections.Generic.Dictionary<object, HiveMgr.HiveResultCb> _dicHiveResultCb = new System.Collections.Generic.Dictionary<object, HiveMgr.HiveResultCb>();
	/// <summary>
	/// Invoked with no arguments when a non-select login succeeds in HandleSnsLogin, or when
	/// Initialize resolves to the "authorized" or fallback branch. It is never invoked on an error.
	/// </summary>
	public static HiveMgr.HiveInitResultCb _hiveInitResultCb;
    /// <summary>
    /// Cleared by HandleSnsLogin whenever a login result arrives, whether it succeeded or failed.
    /// </summary>
    public static bool _isLoginTrying;
	public static float _loginTryTime;
    /// <summary>
    /// Set by ChangeSnsHiveLogin and passed to HiveMain.SnsLogin_Select when a login result has
    /// type "select". Both ChangeSnsLogin_Select overloads null it before sending the player's
    /// choice.
    /// </summary>
    public static HiveMgr.HiveChangeLoginResultCb _hiveChangeLoginResultCb;
    public delegate void HiveResultCb(C2SModule.Api api, C2SModule.Parameter arg, C2SModule.Error error);
    /// <summary>
    /// Only one request can be pending. A new GetUserInfo call overwrites it, and
    /// CompletionHandlerUserInfo clears it after use.
    /// </summary>
    private static HiveMgr.UserInfoCallback _userInfoCallback;
    /// <summary>
    /// On an error result CompletionHandlerUserInfo calls this with uid null, nickName "Guest", an
    /// empty URL and false.
    /// </summary>
    public delegate void UserInfoCallback(string uid, string nickName, string profileImageURL, bool isFaceBook);
    public delegate void HiveChangeLoginResultCb(long hiveCurrentVID, long guestCurrentVID);
    public enum PromotionShowType
    {
		Notice,
		Event,
		FullBanner,
		Offerwall,
		NoticeOnly,
		CustomWebview,
		Review
	}
    /// <summary>
    /// Registration is first-wins. A second callback for an owner already present is ignored, not
    /// swapped in, so call UnregisterHiveResultCb first to replace one.
    /// </summary>
    public static void RegisterHiveResultCb(object owner, HiveMgr.HiveResultCb cb)
    {
        if (!HiveMgr._dicHiveResultCb.ContainsKey(owner))
        {
            HiveMgr._dicHiveResultCb.Add(owner, cb);
        }
    }
    /// <summary>
    /// Unregistering an owner that is not present does nothing.
    /// </summary>
    public static void UnregisterHiveResultCb(object owner)
    {
        if (HiveMgr._dicHiveResultCb.ContainsKey(owner))
        {
            HiveMgr._dicHiveResultCb.Remove(owner);
        }
    }
    /// <summary>
    /// The state is reset first so it stays Invalid until ResultDelegate handles Api.Initialize.
    /// The return value of SocialInitialize is both stored in HiveData._inited and returned.
    /// </summary>
    public static bool Init()
    {
        HiveMgr.SetState(HiveMgr.State.Invalid);
        HiveData._inited = HiveMain.SocialInitialize(new C2SModule.ResultDelegate(HiveMgr.ResultDelegate));
        return HiveData._inited;
    }
    public static void SetState(HiveMgr.State newState)
    {
        HiveData._state = newState;
    }
    /// <summary>
    /// Handles every Sns.Login result. The wait indicator that the auto-login paths show is hidden
    /// here, even on error. On error nothing else changes and _hiveInitResultCb does not fire.
    /// </summary>
    public static void HandleSnsLogin(C2SModule.Parameter arg, C2SModule.Error error)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();
        HiveMgr._isLoginTrying = false;
        if (error == null)
        {
            System.Collections.Generic.Dictionary<string, object> dictionary = arg;
            string snsLoginType;
            if (dictionary.ContainsKey("type"))
            {
                snsLoginType = (dictionary["type"] as string);
            }
            else
            {
                snsLoginType = null;
            }
            // A missing or non-string "type" becomes empty, so the Equals calls below never run on
            // null.
            snsLoginType = ((snsLoginType == null) ? string.Empty : snsLoginType);
            // A "select" result is passed on together with the change-login callback. No ids or
            // state are set on this path.
            if (snsLoginType.Equals("select"))
            {
                UnityEngine.Debug.Log("snsLoginType.Equals(select)");
                HiveMain.SnsLogin_Select(arg, HiveMgr._hiveChangeLoginResultCb);
            }
            else
            {
                UnityEngine.Debug.Log("snsLoginType.Equals(select) == false");
                // "vid" and "sessionToken" are read without a key check, so a successful
                // non-select result must contain both. A missing "uid" is stored as null. For
                // example, vid "12345" becomes 12345L.
                HiveData._uid = ((dictionary.ContainsKey("uid")) ? (dictionary["uid"] as string) : null);
                HiveData._vid = System.Convert.ToInt64(dictionary["vid"] as string);
                HiveData._sessionToken = (dictionary["sessionToken"] as string);
                // Only "guest" maps to Play_GuestState. Every other non-select type, including the
                // empty string, maps to Play_HiveState.
                if (snsLoginType.Equals("guest"))
                {
                    HiveMgr.SetState(HiveMgr.State.Play_GuestState);
                }
                else
                {
                    HiveMgr.SetState(HiveMgr.State.Play_HiveState);
                }
                if (HiveMgr._hiveInitResultCb != null)
                {
                    HiveMgr._hiveInitResultCb();
                }
            }
        }
    }
    /// <summary>
    /// Single entry point for SDK results. The switch runs the built-in handling for known APIs;
    /// other Api values fall through to observer dispatch only.
    /// </summary>
    public static void ResultDelegate(C2SModule.Api api, C2SModule.Parameter arg, C2SModule.Error error)
    {
        switch (api)
        {
            case C2SModule.Api.Initialize:
                if (error == null)
                {
                    System.Collections.Generic.Dictionary<string, object> dictionary = arg;
                    // Without "autoLoginType" the whole Initialize result is ignored: no state is
                    // set and _hiveInitResultCb never fires. When the key is present,
                    // "isAuthorized" must be a boxed bool and "did" must be present, or the cast
                    // or lookup throws.
                    if (dictionary.ContainsKey("autoLoginType"))
                    {
                        HiveData._isAuthorized = (bool)dictionary["isAuthorized"];
                        HiveData._did = System.Convert.ToInt64(dictionary["did"] as string);
                        string autoLoginType;
                        if (dictionary.ContainsKey("autoLoginType"))
                        {
                            autoLoginType = (dictionary["autoLoginType"] as string);
                        }
                        else
                        {
                            autoLoginType = null;
                        }
                        autoLoginType = ((autoLoginType == null) ? string.Empty : autoLoginType);
                        // "platform" and "guest" start a login and show the wait indicator, which
                        // HandleSnsLogin later hides. "authorized" sets Title_LogoutState and
                        // anything else sets Title_FirstRun; both of these fire _hiveInitResultCb
                        // right away.
                        if (autoLoginType != null && autoLoginType.Equals("platform"))
                        {
                            ISingletonDontDestroy<Main>.Instance.ShowWait();
                            C2SModule.Error platformLoginError;
                            if (!C2SModule.Sns.Login(null, out platformLoginError))
                            {
                                HiveMain.Log(platformLoginError);
                            }
                        }
                        else
                        {
                            if (autoLoginType != null && autoLoginType.Equals("guest"))
                            {
                                ISingletonDontDestroy<Main>.Instance.ShowWait();
                                // Same request as SnsGuestLogin, built inline so the wait
                                // indicator is shown first.
                                C2SModule.Parameter guestParam = new C2SModule.Parameter();
                                guestParam["type"] = "guest";
                                C2SModule.Error loginError;
                                if (!C2SModule.Sns.Login(guestParam, out loginError))
                                {
                                    HiveMain.Log(loginError);
                                }
                            }
                            else
                            {
                                if (autoLoginType != null && autoLoginType.Equals("authorized"))
                                {
                                    HiveMgr.SetState(HiveMgr.State.Title_LogoutState);
                                    if (HiveMgr._hiveInitResultCb != null)
                                    {
                                        HiveMgr._hiveInitResultCb();
                                    }
                                }
                                else
                                {
                                    HiveMgr.SetState(HiveMgr.State.Title_FirstRun);
                                    if (HiveMgr._hiveInitResultCb != null)
                                    {
                                        HiveMgr._hiveInitResultCb();
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    HiveMain.Log(error);
                }
                break;
            case C2SModule.Api.Base_HivePlatformLoginOrGuestLogin:
                HiveMgr.HandleSnsLogin(arg, error);
                break;
            case C2SModule.Api.UserInfo__OR__Friend_List:
                HiveMgr.CompletionHandlerUserInfo(arg, error);
                break;
            // When the event promotion reports success with type "event", the notice promotion is
            // requested next, not forced. Events and notices therefore show in sequence.
            case C2SModule.Api.Promotion_Show:
                UnityEngine.Debug.Log("CallBack C2SModule.Api.Promotion_Show");
                if (error == null)
                {
                    System.Collections.Generic.Dictionary<string, object> dictionary2 = arg;
                    if (dictionary2.ContainsKey("type") && dictionary2["type"] as string == "event")
                    {
                        HiveMgr.PromotionShow(HiveMgr.PromotionShowType.Notice, false);
                    }
                }
                break;
            case C2SModule.Api.Purchase_Get_ItemDescription:
                // Errors are dropped here, so PID only ever sees successful description lists.
                if (error == null)
                {
                    PID.HandleInappDescriptionResult(arg);
                }
                break;
            case C2SModule.Api.Purchase_RestoreAndFinish:
                // Restore and purchase results go to PurchaseRalratia with the error included. It
                // decides how failures are reported.
                PurchaseRalratia.HandleInappRestoreResult(arg, error);
                break;
            case C2SModule.Api.Purchase:
                PurchaseRalratia.HandleInappPurchaseResult(arg, error);
                break;
        }
        if (error != null && (error.code != C2SModule.Error.Code.PurchaseCancelled && error.code != C2SModule.Error.Code.InProgress && (api != C2SModule.Api.Purchase || error.code != C2SModule.Error.Code.PurchaseFailed)))
        {
            string errorText = string.Format("Hive ResultDelegate Error.\n api {0}\n arg {1}\n error {2}", api.ToString(), HiveMain.Log(arg), HiveMain.Log(error));
        }
        // Dispatch iterates the dictionary directly, so a callback must not register or unregister
        // an owner while it runs. Changing the dictionary invalidates the enumerator and MoveNext
        // throws.
        System.Collections.Generic.Dictionary<object, HiveMgr.HiveResultCb>.Enumerator enumerator = HiveMgr._dicHiveResultCb.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value(api, arg, error);
        }
    }
    public static void SnsGuestLogin()
    {
        C2SModule.Error error;
        C2SModule.Parameter guestParam = new C2SModule.Parameter();
        guestParam["type"] = "guest";
        // The "guest" type selects a guest login, whereas SnsHiveLogin passes null.
        if (!C2SModule.Sns.Login(guestParam, out error))
        {
            HiveMain.Log(error);
        }
    }
    public static void SnsHiveLogin()
    {
        C2SModule.Error error;
        if (!C2SModule.Sns.Login(null, out error))
        {
            HiveMain.Log(error);
        }
    }
    public static void ChangeSnsHiveLogin(HiveMgr.HiveChangeLoginResultCb cb)
    {
        // Stored before the request so HandleSnsLogin can hand it to HiveMain.SnsLogin_Select if
        // the result comes back as "select".
        HiveMgr._hiveChangeLoginResultCb = cb;
        C2SModule.Error error;
        if (!C2SModule.Sns.Login(null, out error))
        {
            HiveMain.Log(error);
        }
    }
    /// <summary>
    /// Sends the player's choice between two accounts. currentVidData describes the account in use,
    /// taken from HiveData._vid and AccountDataManager; usedVidData describes the other account,
    /// from the arguments. Current currencies use "{0:n0}" (12345 becomes "12,345" in cultures that
    /// group with commas), while the other account's values are plain ToString ("12345").
    /// </summary>
    public static void ChangeSnsLogin_Select(long changeVID, string userName, uint level, uint freegarnet, uint garnet, uint crystal, uint gold)
    {
        HiveMgr._hiveChangeLoginResultCb = null;
        C2SModule.Parameter currentVidData = new C2SModule.Parameter();
        currentVidData["vid"] = HiveData._vid.ToString();
        C2SModule.Parameter currentData = new C2SModule.Parameter();
        currentData["NickName"] = AccountDataManager.UserName;
        currentData["Level"] = AccountDataManager.level.ToString();
        currentData["Garnet"] = string.Format("{0:n0}", AccountDataManager.garnet);
        currentData["FreeGarnet"] = string.Format("{0:n0}", AccountDataManager.freegarnet);
        currentData["Crystal"] = string.Format("{0:n0}", AccountDataManager.crystal);
        currentData["Gold"] = string.Format("{0:n0}", AccountDataManager.gold);
        currentVidData["data"] = currentData;
        C2SModule.Parameter usedVidData = new C2SModule.Parameter();
        usedVidData["vid"] = changeVID.ToString();
        C2SModule.Parameter usedData = new C2SModule.Parameter();
        usedData["NickName"] = userName;
        usedData["Level"] = level.ToString();
        usedData["Garnet"] = garnet.ToString();
        usedData["FreeGarnet"] = freegarnet.ToString();
        usedData["Crystal"] = crystal.ToString();
        usedData["Gold"] = gold.ToString();
        usedVidData["data"] = usedData;
        C2SModule.Parameter selectParam = new C2SModule.Parameter();
        selectParam["type"] = "select";
        selectParam["currentVidData"] = currentVidData;
        selectParam["usedVidData"] = usedVidData;
        C2SModule.Error error;
        if (!C2SModule.Sns.Login(selectParam, out error))
        {
            HiveMain.Log(error);
        }
    }
    /// <summary>
    /// Same "select" request with empty data blocks. Only the two vids are sent, and the current
    /// vid comes from the argument rather than from HiveData._vid.
    /// </summary>
    public static void ChangeSnsLogin_Select(long changeVID, long currentHiveVID)
    {
        HiveMgr._hiveChangeLoginResultCb = null;
        C2SModule.Parameter currentVidData = new C2SModule.Parameter();
        currentVidData["vid"] = currentHiveVID.ToString();
        C2SModule.Parameter currentData = new C2SModule.Parameter();
        currentVidData["data"] = currentData;
        C2SModule.Parameter usedVidData = new C2SModule.Parameter();
        usedVidData["vid"] = changeVID.ToString();
        C2SModule.Parameter usedData = new C2SModule.Parameter();
        usedVidData["data"] = usedData;
        C2SModule.Parameter selectParam = new C2SModule.Parameter();
        selectParam["type"] = "select";
        selectParam["currentVidData"] = currentVidData;
        selectParam["usedVidData"] = usedVidData;
        C2SModule.Error error;
        if (!C2SModule.Sns.Login(selectParam, out error))
        {
            HiveMain.Log(error);
        }
    }
    public static void SnsLogout()
    {
        C2SModule.Error error;
        if (!C2SModule.Sns.Logout(null, out error, new C2SModule.CompletionHandler(HiveMgr.CompletionHandlerSnsLogout)))
        {
            HiveMain.Log(error);
        }
    }
    /// <summary>
    /// Only a successful logout clears the vid to 0, sets Title_LogoutState and loads the "Login"
    /// scene. On error the session stays as it was.
    /// </summary>
    public static void CompletionHandlerSnsLogout(C2SModule.Parameter arg, C2SModule.Error error)
    {
        if (error == null)
        {
            HiveData._vid = 0L;
            HiveData._state = HiveMgr.State.Title_LogoutState;
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Login");
        }
    }
    /// <summary>
    /// An empty vid leaves the "vid" key out of the request. If the request cannot be sent, the
    /// pending callback is cleared at once so a stale one is never invoked later.
    /// </summary>
    public static void GetUserInfo(string vid, HiveMgr.UserInfoCallback callBack)
    {
        HiveMgr._userInfoCallback = callBack;
        C2SModule.Parameter userParam = new C2SModule.Parameter();
        if (vid != string.Empty)
        {
            userParam["vid"] = vid;
        }
        C2SModule.Error error;
        if (callBack != null)
        {
            if (!C2SModule.Sns.User(userParam, out error, new C2SModule.CompletionHandler(HiveMgr.CompletionHandlerUserInfo)))
            {
                HiveMain.Log(error);
                HiveMgr._userInfoCallback = null;
            }
        }
        else
        {
            if (!C2SModule.Sns.User(userParam, out error, null))
            {
                HiveMain.Log(error);
                HiveMgr._userInfoCallback = null;
            }
        }
    }
    /// <summary>
    /// On success the first entry of arg["list"] supplies the fields, so the list must be
    /// non-empty. A non-null top-level "url" takes precedence over the entry's profileImageURL.
    /// </summary>
    public static void CompletionHandlerUserInfo(C2SModule.Parameter arg, C2SModule.Error error)
    {
        if (error != null)
        {
            if (HiveMgr._userInfoCallback != null)
            {
                HiveMgr._userInfoCallback(null, "Guest", string.Empty, false);
            }
            return;
        }
        System.Collections.Generic.List<object> list = arg["list"] as System.Collections.Generic.List<object>;
        System.Collections.Generic.Dictionary<string, object> dictionary = list[0] as System.Collections.Generic.Dictionary<string, object>;
        string profileImageURL = string.Empty;
        if (arg.ContainsKey("url") && arg["url"] != null)
        {
            profileImageURL = (arg["url"] as string);
        }
        else
        {
            profileImageURL = (dictionary["profileImageURL"] as string);
        }
        bool isFacebook = false;
        // True only when "facebookId" is present, non-null and not the empty string.
        if (dictionary.ContainsKey("facebookId") && dictionary["facebookId"] != null && dictionary["facebookId"] as string != string.Empty)
        {
            isFacebook = true;
        }
        if (dictionary["uid"] == null)
        {
            if (HiveMgr._userInfoCallback != null)
            {
                HiveMgr._userInfoCallback(null, dictionary["nickName"] as string, profileImageURL, isFacebook);
            }
        }
        else
        {
            if (HiveMgr._userInfoCallback != null)
            {
                HiveMgr._userInfoCallback(dictionary["uid"] as string, dictionary["nickName"] as string, profileImageURL, isFacebook);
            }
        }
        // Cleared after each result so a callback fires at most once per GetUserInfo call.
        HiveMgr._userInfoCallback = null;
    }
    /// <summary>
    /// additionalInfo is a JSON string with both fields fixed to "0", serialized as
    /// {"server":"0","character":"0"}. viewId is sent as the given int.
    /// </summary>
    public static void CustomWebView(int value)
    {
        UnityEngine.Debug.Log("CustomWebView : " + value);
        C2SModule.Parameter showParam = new C2SModule.Parameter();
        showParam["type"] = "customWebview";
        showParam["viewId"] = value;
        System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
        dictionary.Add("server", "0");
        dictionary.Add("character", "0");
        string additionalInfo = MiniJSON.Json.Serialize(dictionary);
        showParam["additionalInfo"] = additionalInfo;
        C2SModule.Error error;
        if (!C2SModule.Promotion.Show(showParam, out error))
        {
            HiveMain.Log(error);
        }
    }
    /// <summary>
    /// Maps the enum to the SDK's type string. "forced" is only sent for Notice. CustomWebview
    /// always gets viewId "1", as a string, unlike CustomWebView's int. additionalInfo is JSON
    /// holding ClientGlobalDefine.serverName under "server".
    /// </summary>
    public static void PromotionShow(HiveMgr.PromotionShowType showType, bool forced = false)
    {
        C2SModule.Parameter showParam = new C2SModule.Parameter();
        switch (showType)
        {
            case HiveMgr.PromotionShowType.Notice:
                showParam["type"] = "notice";
                break;
            case HiveMgr.PromotionShowType.Event:
                showParam["type"] = "event";
                break;
            case HiveMgr.PromotionShowType.FullBanner:
                showParam["type"] = "fullBanner";
                break;
            case HiveMgr.PromotionShowType.Offerwall:
                showParam["type"] = "offerwall";
                break;
            case HiveMgr.PromotionShowType.NoticeOnly:
                showParam["type"] = "noticeOnly";
                break;
            case HiveMgr.PromotionShowType.CustomWebview:
                showParam["type"] = "customWebview";
                break;
            case HiveMgr.PromotionShowType.Review:
                showParam["type"] = "review";
                break;
        }
        if (showType == HiveMgr.PromotionShowType.Notice)
        {
            showParam["forced"] = forced;
        }
        else
        {
            if (showType == HiveMgr.PromotionShowType.CustomWebview)
            {
                showParam["viewId"] = "1";
            }
        }
        System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
        dictionary.Add("server", ClientGlobalDefine.serverName);
        string additionalInfo = MiniJSON.Json.Serialize(dictionary);
        showParam["additionalInfo"] = additionalInfo;
        C2SModule.Error error;
        if (!C2SModule.Promotion.Show(showParam, out error))
        {
            HiveMain.Log(error);
        }
    }
    /// <summary>
    /// Title_ values are set before any login completes; Play_ values are set after a successful
    /// login.
    /// </summary>
    public enum State
    {
        Invalid,
        Title_FirstRun,
        Title_LogoutState,
        Play_GuestState,
        Play_HiveState
    }
}
