/*
 * Runs the flow that links a guest to a Hive account. OnHiveLogin closes the popup and starts a
 * Hive login. Its callback stores both vids in changeAccountPopup, sends packet 5 with the Hive
 * vid and shows the wait indicator. RecvAccountConvertInfo handles the reply: it hides the wait
 * and, on success, passes the existing account's details to HiveMgr. When HiveMgr reports init
 * done, the popup closes and runs the callback set by its opener.
 */
using UnityEngine;

public class HiveJoinPopup : LobbyPopup
{
	public HiveLoginResultCB _hiveLoginResultCB = null;
	public UILabel reward;
	public ChangeAccountPopup changeAccountPopup;

	void Start()
	{
		// The reply handler is registered in Start, so it exists only once this object has first
		// been active.
		Net.Instance.AddNetworkFunction (6, RecvAccountConvertInfo);	// 계정 변경 정보 요청
	}

	// 팝업창 오픈
	public void OnOpenPopup(UnityEngine.Texture tex) 
	{
		blurTexture.mainTexture = tex;
		
		gameObject.SetActive(true);
	}
	
	protected override void OnEnable()
	{
		if (LobbyPage.Instance != null)
		{
			LobbyPage.PushPopupWindow (this);
		}

		// The reward label shows the free_cash field from row 0 of the account change reward
		// table.
		uint rwd = ClientTableDataBaseDefine.AccountChangeReward.GetIntColumnByArrayIndex(0, FieldAccountChangeReward.FIELD.free_cash);

		reward.text = rwd.ToString();
	}

	// 취소버튼 클릭
	public void OnCancel()
	{
		gameObject.SetActive(false);
	}

	// 하이브 계정으로 로그인
	public void OnHiveLogin()
	{

		gameObject.SetActive (false);

		// The init callback is registered before the login starts, so completion reaches
		// HiveInitResultCb.
		HiveMgr._hiveInitResultCb = HiveInitResultCb;

		HiveMgr.ChangeSnsHiveLogin (HiveChangeLoginResultCb);
	}

	private void OnCANT_FIND_ACCOUNT()
	{
		HiveMgr._hiveInitResultCb = HiveInitResultCb;

		HiveMgr.ChangeSnsLogin_Select (changeAccountPopup.currVid, changeAccountPopup.existVid);
	}

	private void OnExit()
	{
		Main.Instance.QuitApplication ();

		return;
	}

	private void HiveInitResultCb()
	{

		gameObject.SetActive(false);

		// May be unset. AccountPopup sets it to close itself and log out.
		if (_hiveLoginResultCB != null)
		{
			_hiveLoginResultCB ();
		}
	}

	private void HiveChangeLoginResultCb(long hiveCurrentVID, long guestCurrentVID)
	{
		changeAccountPopup.currVid = guestCurrentVID;		// 기존 하이브 계정의 vid 아님. 변경되는 게스트 계정의 vid 임.
		changeAccountPopup.existVid = hiveCurrentVID;		// 현재 하이브 계정의 vid 아님. 변경 할 하이브 계정의 vid 임.

		ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend(5);
		packet.Add<long>(ref hiveCurrentVID);
		Net.Instance.SendPacket(packet);

		Main.Instance.ShowWait ();
	}

	private bool RecvAccountConvertInfo(ClientNetwork.PacketRecv packet)
	{
		Main.Instance.HideWait ();

		short flag = 0;
		// Fields are read in this fixed order: short flag, name string, uint garnet, uint gold,
		// uint crystal, byte level. A non-success flag is shown by its enum name, and the method
		// returns false before reading more.
		packet.parse<short> (ref flag);
		if((EN_MESSAGE_FLAG.FLAG)flag != EN_MESSAGE_FLAG.FLAG.SERVICE_SUCCESS)
		{
			ClientGameDefine.MsgNotify( ((EN_MESSAGE_FLAG.FLAG)flag).ToString() );
			return false;
		}

		string userName = packet.parse();

		uint userGarnet = 0;
		packet.parse<uint> (ref userGarnet);

		uint userGold = 0;
		packet.parse<uint> (ref userGold);

		uint userCrystal = 0;
		packet.parse<uint> (ref userCrystal);

		byte userLevel = 0;
		packet.parse<byte> (ref userLevel);
		
		HiveMgr.ChangeSnsLogin_Select (changeAccountPopup.existVid, userName, userLevel, 0, userGarnet, userCrystal, userGold);

		return true;
	}

	public delegate void HiveLoginResultCB();	
}
