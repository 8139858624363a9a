/*
 * Drives the mail list screen. On enable it asks the server for the mail list, and InitMailPage or
 * InitCustomPage copy MailSystemManager's list and show it in pages of 30. Six pooled rows, each
 * with a MailItemController, sit in a UIWrapContent scroll view. The view's minIndex limits how
 * far the current page scrolls, and OnInitItem refills recycled rows with the mail at the page
 * offset plus the row index. Page buttons change NowViewingPage and rebuild through
 * InitCustomPage, guarded by isMove, which scroll drags also set; isUpdate turns row refills off
 * during a rebuild.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TypeInstall;

public class MailManager : MonoBehaviour {
    public UILabel _titleBoxText;
    public UILabel _mailwarningText;
    public UILabel _NoMailListText;
    public UILabel _receivedMailCountText;
    public UILabel _NowPagePositionText;
    public UILabel _MaxPageNumberText;
    public UILabel _MailMaxCountText;

	public GameObject _NoMailText;

	/// <summary>
	/// 1-based page index, set to 1 by InitMailPage and changed by the page buttons.
	/// </summary>
	public int NowViewingPage = 0;
	public int MaxViewingPage;
	
	public UIScrollView _MyScrollView;//스크롤 뷰.
	public UIGrid _MyGrid;
	
	public UIWrapContent WC;
	
	public MailReceivePopup_NoCurrency SingleReceivedWindow;
	
	public GameObject _NewMailIcon_Sprite;
	public MailReceivedPopup _MyPopup;

	public static MailManager Instance;
	
	/// <summary>
	/// Six pooled rows; InitItem and the fill loops index entries 0 to 5 directly, so at least six
	/// are needed.
	/// </summary>
	public GameObject[] MyMailListObject;
	
	private List<MailSystemManager.Mail> MyMailList = new List<MailSystemManager.Mail>();
	public MailUnitModelManager Model_Viewer_Stage;
	
	public GameObject _MyParentItem;
	
	[SerializeField]
	private bool isMove = false; 
	[SerializeField]
	private bool isUpdate = true;
	
	void Awake()
	{
		// Static access to the last manager that awoke; the drag events keep isMove in step with
		// the scroll view.
		Instance = this;
        _MyScrollView.onDragStarted += onDragStarted;
        _MyScrollView.onStoppedMoving += onStoppedMoving;
	}
	
	void onDragStarted() {
		isMove = true;
	}
	
	void onStoppedMoving() {
		isMove = false;
	}
	
	public void RefreshCall()
	{
		// Re-runs the enable path, which sends a fresh mail list request.
		OnEnable();
	}

	void InitItem() {
		// The scroll returns to the top and the six rows go back to 102-unit spacing before they
		// are hidden, so every rebuild starts from the same layout.
		_MyScrollView.SetDragAmount(0.0f, 0.0f, false);
		MyMailListObject[0].transform.localPosition = new Vector3(0, 0, 0);
		MyMailListObject[1].transform.localPosition = new Vector3(0, -102, 0);
		MyMailListObject[2].transform.localPosition = new Vector3(0, -204, 0);
		MyMailListObject[3].transform.localPosition = new Vector3(0, -306, 0);
		MyMailListObject[4].transform.localPosition = new Vector3(0, -408, 0);
		MyMailListObject[5].transform.localPosition = new Vector3(0, -510, 0);
		for (int i = 0; i < MyMailListObject.Length; i++) {
			MyMailListObject[i].SetActive(false);
		}
		
	}

	private void OnDisable()
	{
		InitItem();
	}
	
	private void OnEnable()
	{
        // Closes the model viewer, raises the wait indicator, zeroes the counters and shows 300 as
        // the mailbox limit before asking the server.
        Model_Viewer_Stage.OnClick_Confirm();
        ISingletonDontDestroy<Main>.Instance.ShowWait();
        _NoMailText.SetActive(false);

        _receivedMailCountText.text = "0";
        _NowPagePositionText.text = "0";
		_MailMaxCountText.text = 300.ToString();
        

        
		//배열리셋..
		Net.Instance.AddNetworkFunction(50, new _NetworkFunction(ISingletonDontDestroy<MailSystemManager>.Instance.RecvRefreshMailList));
		// The handler for packet id 50 is registered before request 49 goes out, so the reply
		// reaches MailSystemManager.RecvRefreshMailList.
		ClientNetwork.PacketSend SendPacket = Net.Instance.GetPacketSend(49);
		Net.Instance.SendPacket(SendPacket);
	}

	//MAIL접속시 최초 페이지 셋팅.
	public void InitMailPage(uint ServerNowTime) {
		// Blocks OnInitItem while the local copy is replaced; it is set back to true only at the
		// end of a non-empty build.
		isUpdate = false;
		MyMailList.Clear();
		ISingletonDontDestroy<MailSystemManager>.Instance.GetMailList(ref MyMailList);

		NowViewingPage = 1;
		
		//최대 페이지 선택, 한<=====30단위로 끊어준다. ^^
		if(MyMailList.Count % 30 != 0) {
			// Ceiling of Count / 30: 61 mails give 3 pages, 60 give 2 and none gives 0.
			MaxViewingPage = MyMailList.Count / 30 + 1;
		}
		else {
			MaxViewingPage = MyMailList.Count / 30 ;
		}
		
		
		//UI.
		_NowPagePositionText.text = NowViewingPage + string.Empty;
		_MaxPageNumberText.text = MaxViewingPage + string.Empty;
		
		_receivedMailCountText.text = MyMailList.Count.ToString();
		
        //없을 경우.
		if(MyMailList.Count == 0) {
			// With no mail, the list is hidden, the empty text is shown, and the method returns
			// with isUpdate still false.
			_MyScrollView.gameObject.SetActive(false);
			_NoMailText.SetActive(true);
			_receivedMailCountText.text = "0";
			_NowPagePositionText.text = "0";
			
			ISingletonDontDestroy<Main>.Instance.HideWait();
			return;
		}
		else {
			_MyScrollView.gameObject.SetActive(true);
			_NoMailText.SetActive(false);
		}

        //못채운 페이지 처리.
		if(NowViewingPage == MaxViewingPage) {
			// On the last page, minIndex becomes 1 minus the number of rows on that page. With 61
			// mails, page 3 holds 1 row, so the range is 0..0; with 45 mails, page 2 holds 15
			// rows, so it is -14..0. Other pages get -29..0, which is 30 rows.
			int iB = (MaxViewingPage*30) - MyMailList.Count;
			int iA = 30 - iB;
			
			WC.minIndex = iA - iA*2 +1;
			WC.maxIndex = 0;
		}
		else {
			WC.minIndex = -29;
			WC.maxIndex = 0;
		}

        //데이터가우편이부족하면 Deactivate시킨다.
		if(MyMailList.Count < 6) {
			// With fewer than six mails, one row is filled per mail and the rest are hidden;
			// otherwise all six rows show the first six mails, which is page 1.
			for(int i = 0; i < 6; i++) {
				if(MyMailList.Count > i) {
					MyMailListObject[i].SetActive(true);
					MyMailListObject[i].GetComponent<MailItemController>().InitlizeItem(
						MyMailList[i].mail_UID,
						MyMailList[i].mail_Type,
						MyMailList[i].receive_Item_Category,
						MyMailList[i].receive_Item_Type,
						MyMailList[i].receive_Item_Count,
						MyMailList[i].expire_Time,
						ServerNowTime
					);
				}
				else {
					MyMailListObject[i].SetActive(false);
				}
			}
		}
		else {
			for(int i = 0; i < 6; i++) {
				MyMailListObject[i].SetActive(true);
				MyMailListObject[i].GetComponent<MailItemController>().InitlizeItem(
					MyMailList[i].mail_UID,
					MyMailList[i].mail_Type,
					MyMailList[i].receive_Item_Category,
					MyMailList[i].receive_Item_Type,
					MyMailList[i].receive_Item_Count,
					MyMailList[i].expire_Time,
					ServerNowTime
				);
			}
		}

		_MyScrollView.ResetPosition();
		
        // The callback is attached after the visible rows are filled and before isUpdate is turned
        // back on.
        WC.onInitializeItem += OnInitItem;
		ISingletonDontDestroy<Main>.Instance.HideWait();
		isUpdate = true;
	}
	
	//무한스크롤 콜백.
	public void OnInitItem(GameObject go, int wrapIndex, int realIndex)
	{//완전산개!..  wrapIndex 상관없으므로 절대값 및 항시 뷰포트에서 인덱스가 필요한 realIndex사용.
		// Ignored while a page is being rebuilt.
		if(!isUpdate) {
			return;
		}
		
		//wrapIndex , realIndex 
		if(realIndex > 1) {
			this.gameObject.SetActive(false);
			return;
		}
		if(wrapIndex >= MyMailList.Count ) {
			return;
		}

		// The wrap content counts realIndex down from 0 toward minIndex, so its absolute value
		// plus the page offset is the list index; on page 2, realIndex -5 gives 35.
		int i = Math.Abs(realIndex) + ((NowViewingPage -1) * 30);

		if(i >= MyMailList.Count ) {
			return;
		}
		// Fresh server time, so a recycled row shows a current remaining time.
		uint ServerTime = ISingletonDontDestroy<MailSystemManager>.Instance.GetServerTime();
		MailItemController MyController = go.GetComponent<MailItemController>();
		MyController.InitlizeItem(
			MyMailList[i].mail_UID,
			MyMailList[i].mail_Type,
			MyMailList[i].receive_Item_Category,
			MyMailList[i].receive_Item_Type,
			MyMailList[i].receive_Item_Count,
			MyMailList[i].expire_Time,
			ServerTime
		);
	}
	
	
	/// <summary>
	/// Each page button does nothing on the boundary page or while moving; otherwise it sets
	/// isMove, updates the page label and rebuilds through InitCustomPage.
	/// </summary>
	public void FirstPageButtonClick()
	{
		if(NowViewingPage == 1) {
			return;
		}
		if(isMove) {
			return;
		}
		isMove = true;
		NowViewingPage = 1;
		_NowPagePositionText.text = NowViewingPage + string.Empty;
		InitCustomPage();		
	}

	public void NextPageButtonClick()
	{
		if(NowViewingPage == MaxViewingPage) {
			return;
		}
		if(isMove) {
			return;
		}
		isMove = true;		
		NowViewingPage += 1;
		_NowPagePositionText.text = NowViewingPage + string.Empty;
		InitCustomPage();		
	}
	
	public void PreviousButtonClick()
	{
		if(NowViewingPage == 1) {
			return;
		}
		if(isMove) {
			return;
		}
		isMove = true;		
		NowViewingPage -= 1;
		_NowPagePositionText.text = NowViewingPage + string.Empty;
		InitCustomPage();
	}
	
	public void LastPageButtonClick()
	{
		if(NowViewingPage == MaxViewingPage) {
			return;
		}
		if(isMove) {
			return;
		}
		isMove = true;
		NowViewingPage = MaxViewingPage;
		_NowPagePositionText.text = NowViewingPage + string.Empty;
		InitCustomPage();		
	}

	public void AllReceive_MailItem_Click() {


        // An empty list shows a notice without raising the wait indicator.
        if (MyMailList.Count < 1)
        {
            ClientGameDefine.MsgNotify("zzz_복구된 우편물이 없습니다.");
            return;
        }
        ISingletonDontDestroy<Main>.Instance.ShowWait();

		List<long> RegularCurrencyType = new List<long>();
		RegularCurrencyType.Clear();

        //10 12 22 66 => 10 12
        ISingletonDontDestroy<MailSystemManager>.Instance.GetCurrencyMailList(ref RegularCurrencyType, NowViewingPage);

		//외부 확인
		if(RegularCurrencyType.Count > 0) {
			// Request 54 holds the ID count as a single byte, followed by each ID as a long in
			// list order; reply 55 is routed to RecvGetMultifulMail.
			byte size = (byte)RegularCurrencyType.Count;

            Net.Instance.AddNetworkFunction(55, new _NetworkFunction(ISingletonDontDestroy<MailSystemManager>.Instance.RecvGetMultifulMail));

            ClientNetwork.PacketSend SendPacket = Net.Instance.GetPacketSend(54);
            SendPacket.Add(ref size);
            long TempID = 0;
			for(int i = 0; i < RegularCurrencyType.Count; i++)
            {
				TempID = RegularCurrencyType[i];
                SendPacket.Add(ref TempID);
            }
            Net.Instance.SendPacket(SendPacket);
			
		}
		else {
            // When no mail qualifies, the wait indicator raised above is hidden again.
            ClientGameDefine.MsgNotify("zzz_복구된 우편물이 없습니다.");
			ISingletonDontDestroy<Main>.Instance.HideWait();
		}
	}
	
	/// <summary>
	/// Rebuilds the current page from a fresh copy of the list. It recomputes the page count,
	/// clamps NowViewingPage if the list shrank, sets the wrap range as InitMailPage does, and
	/// fills the six rows from offset (page - 1) * 30.
	/// </summary>
	public void InitCustomPage() {
		isMove = true;
		isUpdate = false;
		InitItem();
		
		MyMailList.Clear();
		ISingletonDontDestroy<MailSystemManager>.Instance.GetMailList(ref MyMailList);
		
		uint ServerTime = ISingletonDontDestroy<MailSystemManager>.Instance.GetServerTime();
		
		//최대 페이지 셋팅.
		if(MyMailList.Count % 30 != 0) {
			MaxViewingPage = MyMailList.Count / 30 + 1;
		}
		else {
			MaxViewingPage = MyMailList.Count / 30 ;
		}
		
		if(NowViewingPage > MaxViewingPage) {
			NowViewingPage = MaxViewingPage;
		}
		
		//UI.
		_NowPagePositionText.text = NowViewingPage + string.Empty;
		_MaxPageNumberText.text = MaxViewingPage + string.Empty;
		
		_receivedMailCountText.text = MyMailList.Count.ToString();
		
		if(MyMailList.Count == 0) {
			_MyScrollView.gameObject.SetActive(false);
			_NoMailText.SetActive(true);
			ISingletonDontDestroy<Main>.Instance.HideWait();
			return;
		}
		
		int ModClass = (NowViewingPage-1) * 30;

		if(NowViewingPage == MaxViewingPage) {
			int iB = (MaxViewingPage*30) - MyMailList.Count;
			int iA = 30 - iB;
			
			WC.minIndex = iA - iA*2 +1;
			WC.maxIndex = 0;
		}
		else {
			WC.minIndex = -29;
			WC.maxIndex = 0;
		}
		if(MyMailList.Count < 6) {
			for(int i = 0; i < 6; i++) {
				if(MyMailList.Count > i) {
					MyMailListObject[i].SetActive(true);
					MyMailListObject[i].GetComponent<MailItemController>().InitlizeItem(
						MyMailList[i].mail_UID,
						MyMailList[i].mail_Type,
						MyMailList[i].receive_Item_Category,
						MyMailList[i].receive_Item_Type,
						MyMailList[i].receive_Item_Count,
						MyMailList[i].expire_Time,
						ServerTime
					);
				}
				else {
					MyMailListObject[i].SetActive(false);
				}
			}
		}
		else {
			for(int i = 0; i < 6; i++) {
				// Rows past the end of the list are hidden; with 61 mails, page 3 has offset 60,
				// so row 0 shows mail 60 and rows 1 to 5 are hidden.
				if(MyMailList.Count < (i + ModClass + 1)) {
					MyMailListObject[i].SetActive(false);
				}
				else {
					MyMailListObject[i].SetActive(true);
					MyMailListObject[i].GetComponent<MailItemController>().InitlizeItem(
						MyMailList[i + ModClass].mail_UID,
						MyMailList[i + ModClass].mail_Type,
						MyMailList[i + ModClass].receive_Item_Category,
						MyMailList[i + ModClass].receive_Item_Type,
						MyMailList[i + ModClass].receive_Item_Count,
						MyMailList[i + ModClass].expire_Time,
						ServerTime
					);
				}
			}
		}
		
		_MyScrollView.ResetPosition();	
		// After the reset, the scroll view goes back to a fixed local position with zero clip
		// offset, so the new page starts at its top.
		_MyScrollView.gameObject.transform.localPosition = new Vector3(-434, 184, 0);
		
		_MyScrollView.panel.clipOffset = new Vector2(0, 0);
		isMove = false;
		isUpdate = true;
	}

	public void Open3DDisplay(ushort HeroID) {
		Model_Viewer_Stage.InitPage(HeroID);
	}

	public void OpenHeroInfo()
	{
        // Opens the detail popup for the unit key that GetLastUnitUniqueKey returns.
        LobbyPage.Instance.ShowHeroDetailPopup(ISingletonDontDestroy<AcquiredUnitList>.Instance.GetLastUnitUniqueKey());
	}
}
