/*
 * Shows two accounts side by side. On enable it fills the current account's name, level and
 * currencies from AccountDataManager, while other code supplies the existing account through the
 * SetExist methods and the two vid fields. Radio clicks switch selectedVid between currVid and
 * existVid.
 */
using UnityEngine;

public class ChangeAccountPopup : LobbyPopup
{
	public UILabel currUserName;		
	public UILabel currLevel;
	public UILabel currCash;
	public UILabel currCoin;
	public UILabel currGold;


	public UILabel existUserName;
	public UILabel existLevel;
	public UILabel existCash;
	public UILabel existCoin;
	public UILabel existGold;

	[HideInInspector] public long currVid = 0;
	[HideInInspector] public long existVid = 0;

	// 선택된 계정의 vid
	private long selectedVid = 0;

	// 팝업창 오픈
	public void OnOpenPopup(UnityEngine.Texture tex) 
	{
		// The blur is set before activation, so it is already in place when OnEnable runs.
		blurTexture.mainTexture = tex;
		
		gameObject.SetActive(true);
	}

	protected override void OnEnable()
	{
		if (LobbyPage.Instance != null)
		{
			LobbyPage.PushPopupWindow (this);
		}

		currUserName.text = AccountDataManager.UserName;
		currLevel.text	= AccountDataManager.level.ToString ();
		// "{0:n0}" groups thousands with no decimals, so 1234567 shows as "1,234,567" under an
		// English culture.
		currCash.text 	= string.Format ("{0:n0}", AccountDataManager.garnet);	
		currCoin.text 	= string.Format ("{0:n0}", AccountDataManager.crystal);	
		currGold.text 	= string.Format ("{0:n0}", AccountDataManager.gold);

		// Every opening resets the selection to the current account.
		selectedVid = currVid;
	}
	
	// 확인버튼 클릭
	public void OnOk() // UI
	{
		// OK only registers HiveInitResultCb; when HiveMgr invokes it, the popup closes and Main
		// logs out.
		HiveMgr._hiveInitResultCb = HiveInitResultCb;
	}

	private void HiveInitResultCb()
	{
		gameObject.SetActive(false);
		Main.Instance.Logout ();
	}

	// 취소버튼 클릭
	public void OnCancel()
	{
		gameObject.SetActive(false);
	}

	// 계정정보
	public void SetExistUserName(string _name) 
	{
		existUserName.text = _name;
	}

	public void SetExistGarnet(uint _garnet) 
	{
		existCash.text = string.Format ("{0:n0}", _garnet);	
	}

	public void SetExistScenarioCoin(uint _coin) 
	{
		existCoin.text = string.Format ("{0:n0}", _coin);
	}

	public void SetExistGold(uint _gold) 
	{
		existGold.text = string.Format ("{0:n0}", _gold);
	}
	
	// 라디오버튼 클릭
	public void OnClickRadio(GameObject go)
	{
		// Only a GameObject named exactly "Current" selects the current account; any other name
		// selects the existing one.
		if(go.name == "Current") {
			selectedVid = currVid;
		}else{
			selectedVid = existVid;
		}
	}
}
