/*
 * Runs the three-tab friends screen: the friend list, received requests, and an add-friend tab
 * with sent requests on the left and recommendations on the right. Enabling it sends a community
 * info query whose reply FriendManager handles. Tab handlers set MyPageState, switch the tab
 * objects and call ResetScrollList, which rebuilds the current tab's rows from FriendManager's
 * static lists and ends with HideWait. The static search and recommend cooldowns count down once
 * per real-time second in LateUpdate. OnDisable clears the grids and returns the state to Wait.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientNetwork;
using System;
using System.Text;

public class FriendsManager : MonoBehaviour {
    public UIToggle Button_FriendList, Button_ReceiveRequestList, Button_FriendAdd;
    /// <summary>
    /// The real-time stamp of the last one-second tick in LateUpdate.
    /// </summary>
    private double StartTime, timeNow;

    //==============
    // 친구 추가 쿨타임
    //==============

    private static byte CoolTime_Recommend = 0;
    /// <summary>
    /// Both cooldowns are static, so they carry on while this component is disabled. They count
    /// whole LateUpdate ticks, and as bytes they stay between 0 and 255.
    /// </summary>
    private static byte CoolTime_Search = 0;

    public static FriendsManager Instance = null;

	// Page Managing
	public GameObject Tab_FriendList, Tab_ReceiveRequestList, Tab_FriendAdd, 
                      New_FriendList_Icon, New_ReceiveRequestList_Icon, New_FriendAdd_Icon;

    /// <summary>
    /// Tab handlers compare this state to skip a rebuild when their tab is already shown.
    /// ResetScrollList rebuilds the list this state names.
    /// </summary>
    public PageState MyPageState = PageState.Wait;
	public FriendsUserInfoPopupManager FriendsUserInfoPopup;

	public FriendsLobbyNetwork _SomethingNewWorker;	// Lobby 버튼으로 볼때 새로운 정보가 있나 확인해주는 놈

	public FriendPvPPopup FriendPvPPopup;

	//==========================================//
	//  ----- FriendList Section ---------------//
	//==========================================//
	public UILabel FriendList_CountText;
	public UIScrollView FriendListScrollView;
	public UIGrid FriendList_Grid;
	public GameObject FriendListItem;
    public GameObject PopupMenu, FriendList_CancelButton, FriendList_DeleteButton;
    public UILabel BtnLevelText, BtnDateText, BtnNameText, ModeText;
	private bool isPopupOpen = false;
	public UIScrollBar FriendList_ScrollBar;

    /// <summary>
    /// Controllers of the rows now in FriendList_Grid. They are kept in step with the grid so
    /// delete mode can be switched on each row.
    /// </summary>
    private List<FriendListItemController> Object_MyFriendList = new List<FriendListItemController>();
    /// <summary>
    /// A shared builder for the count label, emptied before each use.
    /// </summary>
    private StringBuilder sb = new StringBuilder();
	//==========================================//
	//  ----- FriendRequestList Section --------//
	//==========================================//
    public UILabel FriendReceiveRequestList_CountText;
    public UIScrollView FriendReceiveRequestListScrollView;
    public UIGrid FriendReceiveRequestGrid;
    public GameObject AllDeleteButton;
    public UIScrollBar ReceiveList_ScrollBar;

    /// <summary>
    /// Controllers of the rows in FriendReceiveRequestGrid, cleared and refilled together with that
    /// grid.
    /// </summary>
    private List<FriendListItemController> Object_ReceiveRequestFriendList = new List<FriendListItemController>();


	//==========================================//
	//  ----- AddRequestList Section -----------//
	//==========================================//
	public UIInput AddFriend_InputField;
	public UIScrollView AddFriendListScrollView, RecommendListScrollView;
	public UIGrid AddFriendListGrid, RecommendListGrid;
	public GameObject AddFriendListItem;
    public UILabel CoolTimeText;
    public UIScrollBar AddFriendList_ScrollBar, RecommendList_ScrollBar;
    public GameObject RefreshButton;
    
    private bool FriendList_DeleteMode{ get; set;}
    public bool isDeleteModeOn = false;

    /// <summary>
    /// Smooth animation is turned off on all four grids, so Reposition places rebuilt rows at once.
    /// </summary>
    void Awake()
    {
        Instance = this;
		RecommendListGrid.animateSmoothly = false;
		AddFriendListGrid.animateSmoothly = false;
        FriendReceiveRequestGrid.animateSmoothly = false;
        FriendList_Grid.animateSmoothly = false;
    }

    void LateUpdate()
    {
        timeNow = Time.realtimeSinceStartup;
        // Runs at most once per real-time second of unscaled time and lowers each cooldown by one
        // until it reaches 0.
        if (timeNow > StartTime + 1.0d)
        {
            StartTime = timeNow;
			// Once the recommend cooldown is 0, each tick hides the countdown text and shows the
			// refresh button. After FakeRefresh sets it to 10, the button returns on about the
			// 11th tick.
			if(CoolTime_Recommend < 1){
				CoolTimeText.gameObject.SetActive(false);
                RefreshButton.SetActive(true);
				CoolTime_Recommend = 0;
			}
			else{
				CoolTime_Recommend--;
			}
			
			if(CoolTime_Search < 1){
				CoolTime_Search = 0;	//딱히 표시하고 있지도 않지만 보내준다.
			}
			else{
				CoolTime_Search--;
			}
        }
    }
    
	/// <summary>
	/// Clears the lobby new-marks and empties every row list and grid. State returns to Wait, so
	/// the next tab click rebuilds instead of returning early.
	/// </summary>
	void OnDisable(){
        _SomethingNewWorker.OffButton();
        MyPageState = PageState.Wait;
        Object_MyFriendList.Clear();
        Object_ReceiveRequestFriendList.Clear();
        FriendList_Grid.Clear();
        FriendReceiveRequestGrid.Clear();
        AddFriendListGrid.Clear();
        FriendReceiveRequestGrid.Clear();
        RecommendListGrid.Clear();
	}

    /// <summary>
    /// Repeats OnEnable's reset and server query without toggling the object.
    /// </summary>
    public void RefreshCall(){
		OnEnable();
    }

    void OnEnable()
    {
        // When the community server is flagged as down, only a notice is shown, before any state
        // is reset or a packet is sent.
        if (FriendManager.Instance.GetCrashSwitchState())
        {
            ClientGameDefine.MsgNotify("msg_community_server_down", true);
            return;
        }

        isPopupOpen = false;
        FriendList_DeleteMode = false;
        Object_MyFriendList.Clear();
        FriendList_Grid.Clear();
        

        // In offline mode only a dialog is shown. No wait indicator is open yet, so there is
        // nothing to hide.
        if (ClientGlobalDefine.clientOnly)
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "오프라인 모드", "오프라인 모드입니다.", null);
            return;
        }

        Main.Instance.ShowWait();

        // The reply handler is registered before the query is sent. The wait indicator stays open
        // for the reply path.
        Net.Instance.AddNetworkFunction((int)PROTOCOL.COMMUNITY_SC_SILENCE_COMMUNITY_INFO_ANSWER, FriendManager.Instance.RecvRefreshCommonUpdateInfo);
        PacketSend send = Net.Instance.GetPacketSend((int)PROTOCOL.COMMUNITY_CM_QRY_SILENCE_COMMUNITY_INFO);
        Net.Instance.SendPacket(send);
    }

	// 친구목록 리스트로 이동
    public void OnClick_FriendsList()
    {
        Main.Instance.ShowWait();

        // While FriendManager is still loading the list, the whole friends screen is closed
        // instead of showing a partial list.
        if (FriendManager.Instance._isFirstLoading)
        {
            ClientGameDefine.MsgNotify("친구 목록 로딩이 끝나지 않음\n\n잠시 뒤 다시 시도");
            Main.Instance.HideWait();
            gameObject.SetActive(false);
            return;
        }

        // The tab is already shown, so only the toggles are synced again and nothing is rebuilt.
        if (MyPageState == PageState.FriendList)
        {
            SetButtonState(true, false, false);
            Main.Instance.HideWait();
            return;
        }
        // The delete-mode button appears only when there is at least one friend.
        if (0 >= FriendManager.List_MyFriendList.Count)
        {
            FriendList_DeleteButton.SetActive(false);
        }
        else
        {
            FriendList_DeleteButton.SetActive(true);
        }
        
        SetButtonState(true, false, false);
		PopupMenu.SetActive(false);
		Tab_FriendList.SetActive(true);
		Tab_ReceiveRequestList.SetActive(false);
		Tab_FriendAdd.SetActive(false);
		// The state must be set before ResetScrollList, because that method rebuilds whichever tab
		// the state names.
		MyPageState = PageState.FriendList;
        FriendManager.Instance.ClearHivePictureCall();
		FriendManager.Instance._isFirstLoadEnd = false;
		ResetScrollList();
        // This rewrites the count label that ResetScrollList already set. With 12 friends it reads
        // "12", the division character, then "50".
        sb.Remove(0, sb.Length);sb.Append ( FriendManager.List_MyFriendList.Count);
        sb.Append(ClientGameDefine.NumberDivisionCharacter);sb.Append(50u);
        FriendList_CountText.text = sb.ToString();
        

    }

    // 받은요청 리스트로 이동
    public void OnClick_ReceiveRequestList()
    {
        Main.Instance.ShowWait();

        if (MyPageState == PageState.FriendRequestList)
        {
            SetButtonState(false, true, false);
            Main.Instance.HideWait();
            return;
        }
        MyPageState = PageState.FriendRequestList;
        SetButtonState(false, true, false);
        // Leaving the friend list ends delete mode, so its rows and buttons are back to normal
        // when it is shown again.
        OnClick_DeleteModeEnd();
		Tab_FriendList.SetActive(false);
		Tab_ReceiveRequestList.SetActive(true);
		Tab_FriendAdd.SetActive(false);
		MyPageState = PageState.FriendRequestList;
        FriendManager.Instance.ClearHivePictureCall();
        ResetScrollList();
    }

    // 친구찾기 리스트로 이동
	public void OnClick_FriendAdd()
	{
        Main.Instance.ShowWait();

        if (MyPageState == PageState.FriendAdd)
        {
            SetButtonState(false, false, true);
            Main.Instance.HideWait();
            return;
        }
        MyPageState = PageState.FriendAdd;
		SetButtonState(false, false, true);
		OnClick_DeleteModeEnd();
		Tab_FriendList.SetActive(false);
		Tab_ReceiveRequestList.SetActive(false);
		Tab_FriendAdd.SetActive(true);
		MyPageState = PageState.FriendAdd;
        FriendManager.Instance.ClearHivePictureCall();
		
        // 왼쪽 신청했던 친구
        ResetScrollList();
        // 오른쪽 추천친구
        ResetScrollList(false);
	}

    /// <summary>
    /// Checks the search text in order: empty input, offline mode, search cooldown, own name,
    /// server name rules, then prohibited words. Each failed check hides the wait indicator and
    /// returns. When all checks pass, the search cooldown starts and the ID is sent, with the reply
    /// handled by FriendManager.RecvUserSearchResult.
    /// </summary>
    public void InputSend()
    {
        AddFriend_InputField.RemoveFocus();
        Main.Instance.ShowWait();

        // NGUI markup is stripped, so the checks and the packet use the plain text.
        string ID = NGUIText.StripSymbols(AddFriend_InputField.value);

        if (ID == string.Empty)
        {
            Main.Instance.HideWait();
            return;
        }
        if (ClientGlobalDefine.clientOnly)
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "오프라인 모드", "오프라인 모드입니다.", null);
            Main.Instance.HideWait();
            return;
        }

        if (CoolTime_Search > 0)
        {
            AddFriend_InputField.enabled = true;
            AddFriend_InputField.value = string.Empty;
            Main.Instance.HideWait();
            ClientGameDefine.MsgNotify("MSG_REMAIN_COOLTIME_LIMIT", true);
            return;
        }
        // The comparison ignores case, so "Abc" and "abc" both count as the player's own name.
        if (ID.ToLower() == AccountDataManager.UserName.ToLower())
        {
            Main.Instance.HideWait();
            AddFriend_InputField.value = string.Empty;
            ClientGameDefine.MsgNotify("msg_NoSelfSearch", true);
            return;
        }

        if (!GlobalLanguageUnicode.CheckUserName(ClientGlobalDefine.serverName, ID))
        {
            AddFriend_InputField.value = string.Empty;
            Main.Instance.HideWait();
            ClientGameDefine.MsgNotify("Login_InfoKoServer", true);
            return;
        }
        string badWord = ProhibitedWords.IsContainsProhibitedWords(ID);
        if (badWord != string.Empty)
        {
            ClientGameDefine.MsgNotify("msg_CantUseLetter", true);
            AddFriend_InputField.enabled = true;
            AddFriend_InputField.value = string.Empty;
            Main.Instance.HideWait();
            return;
        }

        // Running one tick here moves StartTime to now if a second has passed, before the 2-tick
        // search cooldown is set.
        LateUpdate();
        CoolTime_Search = 2;
        AddFriend_InputField.enabled = false;
        AddFriend_InputField.enabled = true;
        AddFriend_InputField.value = string.Empty;
        Net.Instance.AddNetworkFunction((int)PROTOCOL.COMMUNITY_CM_QRY_USER_SEARCH_ANSWER, FriendManager.Instance.RecvUserSearchResult);

        PacketSend send = Net.Instance.GetPacketSend((int)PROTOCOL.COMMUNITY_CM_QRY_USER_SEARCH);
        send.Add<string>(ref ID);
        Net.Instance.SendPacket(send);
    }

    
    /// <summary>
    /// Does nothing when there are no recommendations. During the cooldown it only hides the
    /// button. Otherwise FakeRefresh runs after a random 0.2 to 1.5 second delay and reshuffles the
    /// local recommendation list; no packet is sent.
    /// </summary>
    public void OnClick_Refresh()
    {
        if (ClientGlobalDefine.clientOnly)
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "오프라인 모드", "오프라인 모드입니다.", null);
            return;
        }
        if (FriendManager.List_RecommendFList.Count == 0)
        {
            return;
        }
        
        if (CoolTime_Recommend > 0)
        {
            RefreshButton.SetActive(false);
            Main.Instance.HideWait();
            return;
        }
        Main.Instance.ShowWait();
        // Any refresh already pending is cancelled first, so repeated clicks leave only one.
        CancelInvoke("FakeRefresh");
        Invoke("FakeRefresh", UnityEngine.Random.Range(0.2f, 1.5f));
    }

    /// <summary>
    /// Starts the 10-tick recommend cooldown, hides the button until LateUpdate shows it again, and
    /// redraws the right-hand list. ResetScrollList closes the wait indicator that OnClick_Refresh
    /// opened, even when the add tab is not the current state.
    /// </summary>
    private void FakeRefresh()
    {
        CoolTimeText.text = string.Empty;
        CoolTime_Recommend = 10;
        RefreshButton.SetActive(false);
        ResetScrollList(false);
    }

    //////========================================================//
    ///// FriendList관련
    //////========================================================//
    
    public void OnClick_DeleteFriend()
    {
        isDeleteModeOn = true;
        PopupMenu.SetActive(false);
        FriendList_DeleteButton.SetActive(false);
        FriendList_CancelButton.SetActive(true);
        FriendList_DeleteMode = true;
        for (int i = 0; i < Object_MyFriendList.Count; i++)
        {
            Object_MyFriendList[i].ModeChange(true);
        }
    }

    public void OnClick_DeleteModeEnd()
    {
        isDeleteModeOn = false;
        // When delete mode ends, the delete button comes back only if at least one friend remains.
        if (1 > FriendManager.List_MyFriendList.Count)
        {
            FriendList_DeleteButton.SetActive(false);
        }
        else
        {
            FriendList_DeleteButton.SetActive(true);
        }
        
        FriendList_CancelButton.SetActive(false);
        FriendList_DeleteMode = false;
        for (int i = 0; i < Object_MyFriendList.Count; i++)
        {
            Object_MyFriendList[i].ModeChange(false);
        }
    }

	////---------------------------------------------------
	//// 받은 요청 관련
	////---------------------------------------------------

    public void OnClick_FriendRequest_AllDelete()
    {
        // Opens a two-button dialog and passes Comfirm_FriendRequest_AllDelete as its callback.
        Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_delete_all_request_friends"), null, Localization.Get("Cancel"), Comfirm_FriendRequest_AllDelete, Localization.Get("Confirm"));
    }

    /// <summary>
    /// Sends the single request delete for each received request, as a row's reject does; each
    /// reply takes its request off the list.
    /// </summary>
    public void Comfirm_FriendRequest_AllDelete()
    {
        Main.Instance.ShowWait();
        Debug.Log("받은요청 전부삭제 컨펌남");
        // One handler is registered before the loop, and every reply goes to it.
        Net.Instance.AddNetworkFunction((ushort)PROTOCOL.FR_REQ_DELETE_ACK, FriendManager.Instance.RecvRequestList_Delete);
        foreach (FriendManager.FriendStruct request in FriendManager.List_FriendReceiveRequestList)
        {
            long uid = request.n64UID;
            PacketSend ps = Net.Instance.GetPacketSend((ushort)PROTOCOL.FR_REQ_DELETE_REQ);
            ps.Add(ref uid);
            Net.Instance.SendPacket(ps);
        }
        // The wait indicator is hidden right after the packets are sent, without waiting for any
        // reply.
        Main.Instance.HideWait();
    }

    /// <summary>
    /// Each toggle gets both its value and Set. Every caller passes exactly one true.
    /// </summary>
    private void SetButtonState(bool FriendListState, bool ReceiveRequestListState, bool FriendAddState)
    {
        Button_FriendList.value = FriendListState;
        Button_FriendList.Set(FriendListState);
        Button_ReceiveRequestList.value = ReceiveRequestListState;
        Button_ReceiveRequestList.Set(ReceiveRequestListState);
        Button_FriendAdd.value = FriendAddState;
        Button_FriendAdd.Set(FriendAddState);
    }

    /// <summary>
    /// isLeft picks the left or right grid of the add tab. isAddFriend keeps the friend list's
    /// scroll position.
    /// </summary>
    public void ResetScrollList(bool isLeft = true, bool isAddFriend = false)
	{
        Main.Instance.ShowWait();
		// Wait matches no case, so in that state only the wait indicator is shown and then hidden.
		switch (MyPageState) // 현재 페이지 갱신
		{
			case PageState.FriendList:
                FriendList_CountText.text = FriendManager.List_MyFriendList.Count + "/" + 50;
                FriendList_Grid.Clear();
                Object_MyFriendList.Clear();
                for (int i = 0; i < FriendManager.List_MyFriendList.Count; i++)
                {
                    GameObject NewObject = ClientGameDefine.CreateDynamicObject(FriendListItem, FriendList_Grid.transform, SafeInstantiater.InstantiateType.UI);
                    Object_MyFriendList.Add(NewObject.GetComponent<FriendListItemController>());
                    NewObject.GetComponent<FriendListItemController>().Init(FriendManager.List_MyFriendList[i], false, false);
                }
                // When isAddFriend is true the scroll position is kept; otherwise it goes back to
                // the start.
                if (!isAddFriend)
                {
                    FriendListScrollView.ResetPosition();
                }
                FriendList_Grid.Reposition();
				FriendList_ScrollBar.value = 0.001f;

                sb.Remove(0, sb.Length);sb.Append ( FriendManager.List_MyFriendList.Count);
                sb.Append(ClientGameDefine.NumberDivisionCharacter);sb.Append(50u);
                FriendList_CountText.text = sb.ToString();

                // Delete mode is applied again to the new rows, or ended if no friends are left.
                if (isDeleteModeOn)
                {
                    if (FriendManager.List_MyFriendList.Count <= 0)
                    {
                        isDeleteModeOn = false;
                        OnClick_DeleteModeEnd();
                    }
                    else
                        OnClick_DeleteFriend();
                }
				break;
			case PageState.FriendRequestList:

                FriendReceiveRequestList_CountText.text = FriendManager.List_FriendReceiveRequestList.Count + "/" + 10;
                FriendReceiveRequestGrid.Clear();
                Object_ReceiveRequestFriendList.Clear();
				// The loop starts at the list's Count, which is 0 right after Clear, so every
				// received request gets a row.
				for (int i = Object_ReceiveRequestFriendList.Count; i < FriendManager.List_FriendReceiveRequestList.Count; i++)
				{
					GameObject NewObject = ClientGameDefine.CreateDynamicObject(FriendListItem, FriendReceiveRequestGrid.transform, SafeInstantiater.InstantiateType.UI);
					Object_ReceiveRequestFriendList.Add(NewObject.GetComponent<FriendListItemController>());
					NewObject.GetComponent<FriendListItemController>().Init(FriendManager.List_FriendReceiveRequestList[i], true, false);
				}
				FriendReceiveRequestListScrollView.ResetPosition();
                FriendReceiveRequestGrid.Reposition();
				ReceiveList_ScrollBar.value = 0.001f;
                break;
            case PageState.FriendAdd:
                // Left shows the requests the player sent. Right shows up to 10 recommended users.
                if (isLeft)
                {
                    AddFriendListGrid.Clear();
                    for (int i = 0; i < FriendManager.List_MyRequestList.Count; i++)
                    {
                        GameObject NewObject = ClientGameDefine.CreateDynamicObject(AddFriendListItem, AddFriendListGrid.transform, SafeInstantiater.InstantiateType.UI);
                        NewObject.GetComponent<FriendRequestItemController>().Init(FriendManager.List_MyRequestList[i]);
                    }
                    AddFriendListScrollView.ResetPosition();
                    AddFriendListGrid.Reposition();
                    AddFriendList_ScrollBar.value = 0.001f;
                }
                else
                {
                    RecommendListGrid.Clear();
                    List<FriendManager.FriendStruct> TestList = new List<FriendManager.FriendStruct>();
                    int Recommends = FriendManager.List_RecommendFList.Count;
                    int Temint = 0;
                    FriendManager.FriendStruct StructTem;

                    if (FriendManager.List_RecommendFList.Count == 0)
                    {
                        // This break leaves the switch, so HideWait below still runs.
                        break;
                    }

                    // With fewer than 10 recommendations, all of them are shown in list order.
                    if (FriendManager.List_RecommendFList.Count < 10)
                    {
                        for (int i = 0; i < FriendManager.List_RecommendFList.Count; i++)
                        {
                            TestList.Add(FriendManager.List_RecommendFList[i]);
                        }
                    }
                    else
                    {
                        // Random indices are drawn and any UID already picked is rejected, until
                        // 10 are picked. With 25 recommendations, 10 different users are shown in
                        // random order.
                        do
                        {
                            bool ChkNumber = false;
                            Temint = UnityEngine.Random.Range(0, Recommends);
                            StructTem = FriendManager.List_RecommendFList[Temint];
                            for (int i = 0; i < TestList.Count; i++)
                            {
                                if (TestList[i].n64UID == StructTem.n64UID)
                                {
                                    ChkNumber = true;
                                }
                            }

                            if (!ChkNumber)
                            {
                                TestList.Add(StructTem);
                            }
                            else { continue; }
                        } while (TestList.Count < 10);
                    }
                    
                    for (int i = 0; i < TestList.Count; i++)
                    {
                        GameObject NewObject = ClientGameDefine.CreateDynamicObject(AddFriendListItem, RecommendListGrid.transform, SafeInstantiater.InstantiateType.UI);
                        NewObject.GetComponent<FriendRequestItemController>().Init(TestList[i], true);
                    }
                    RecommendListScrollView.ResetPosition();
                    RecommendListGrid.Reposition();
                    RecommendList_ScrollBar.value = 0.001f;
                }
                break;
		}
        Main.Instance.HideWait();
	}

    /// <summary>
    /// Wait is the state before any tab is chosen and after OnDisable.
    /// </summary>
    public enum PageState
    {
        FriendList = 1,
        FriendRequestList = 2,
        FriendAdd = 3,
        Wait = 4,
    }
} // F end
