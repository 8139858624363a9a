/*
 * The raid lobby page. Three boss tabs set RaidManager.RaidID, and from that ID the page reads the
 * boss, story, reward and mission text from the Raid_Info table and loads the boss texture. The
 * public and private toggles set RaidManager.IsPublicRoom. The create, find and quick-start
 * buttons each check the required count through IsEnoughShoes first. Create sends a make-room
 * request as leader. Find opens the room-number popup, and quick-start sends a random search and
 * shows the search popup, both as member. In client-only mode, fake opponent data goes straight to
 * the ready page.
 */
using UnityEngine;
using System.Collections;

public class RaidPage : RevertiblePage
{
	public UIToggle monsterButton1st;
	public UIToggle monsterButton2nd;
	public UIToggle monsterButton3rd;
	public UILabel raidNameLabel;
	public UILabel monsterNameLabel;
	public UILabel raidObjectLabel;
	public UILabel raidStoryLabel;

	public UITexture monsterSprite;
	/// <summary>
	/// The asset name of the loaded boss texture. LoadMonsterTexture compares against it to skip
	/// reloading the same texture.
	/// </summary>
	private string monsterTextureName = string.Empty;
	
	public UILabel expLabel;
	public UILabel coinLabel;
	public UILabel rewardLabel;
	public UISprite rewardSprite;
	
	public UILabel raidDescLabel;

	public UIToggle publicButton;
	public UIToggle privateButton;

	public RaidPopup popup;
	public RaidReadyPage readyPage;

	protected override void OnEnable()
	{
		base.OnEnable();
		
		// Each time the page opens, the battle type is set to Raid and the raid resets to boss 1
		// in a public room. This matches the toggle state InitializeTabButton sets just after.
		StageManager.SetBattleType(ClientGameDefine.BattleType.Raid);
		RaidManager.RaidID = 1;
		RaidManager.IsPublicRoom = 1;

		// The texture of boss 1 loads unless it is the one already loaded.
		StartCoroutine(LoadMonsterTexture());

		InitializeTabButton();
		RefreshAll();
		
		SoundManager.Instance.PlayBGM("BGM_Arena", true);
	}

	IEnumerator LoadMonsterTexture()
	{
		// The raid ID is padded to three digits for the asset name, and the bundle path uses that
		// name in lowercase. For example, RaidID 2 gives "Raid_Monster_002" in
		// "ui/raid/raid_monster_002.abd".
		string assetName = "Raid_Monster_" + string.Format("{0:D3}", RaidManager.RaidID);
		string bundleName = "ui/raid/" + assetName.ToLower() + ".abd";

		if(monsterTextureName != assetName) {
			// The name is recorded before the load is started, so a second call for the same boss
			// skips the load even if the first load is still running.
			monsterTextureName = assetName;
			yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(bundleName, assetName, OnLoadCompleteMonsterTexture, SafeInstantiater.InstantiateType.UI, false, ABLoadingType.Lobby));
		}
	}

	/// <summary>
	/// Casts the loaded object to Texture2D and shows it on monsterSprite.
	/// </summary>
	bool OnLoadCompleteMonsterTexture(UnityEngine.Object obj, string abName)
	{
		Texture2D texture = (Texture2D)obj;
		
		int monsterCharacterNum = int.Parse(obj.name.Remove(0, "Raid_Monster_00".Length));
		monsterSprite.mainTexture = (Texture)texture;
		
		return true;
	}
	
	void InitializeTabButton()
	{
		monsterButton1st.Set(true);
		monsterButton2nd.Set(false);
		monsterButton3rd.Set(false);

		publicButton.Set(true);
		privateButton.Set(false);
		
		// The stage for the raid comes from the StageID column of its Raid_Info row. Each boss tab
		// sets it the same way.
		RaidManager.StageID = ClientTableDataBaseDefine.Raid_Info.GetIntColumn(RaidManager.RaidID, (int)FieldRaidInfo.FIELD.StageID);
	}
	
	/// <summary>
	/// Every label is redrawn from the Raid_Info row of the current RaidID. Changing RaidID and
	/// calling this updates the whole page.
	/// </summary>
	public override void RefreshAll()
	{
		base.RefreshAll();
		
		DisplayMonsterInfo();
		DisplayReward();
		
		DisplayRaidInfo();
	}
	
	void DisplayMonsterInfo()
	{
		string monsterName = ClientTableDataBaseDefine.Raid_Info.GetStringColumn(RaidManager.RaidID, (int)FieldRaidInfo.FIELD.RaidBossName);
		monsterNameLabel.text = Localization.Get(monsterName);
		
		string raidStory = ClientTableDataBaseDefine.Raid_Info.GetStringColumn(RaidManager.RaidID, (int)FieldRaidInfo.FIELD.StoryText);
		raidStoryLabel.text = Localization.Get(raidStory);
	}
	
	void DisplayReward()
	{
		// The exp and gold rewards are shown as raw numbers. The reward item's icon and localized
		// name come from the same row.
		int exp = ClientTableDataBaseDefine.Raid_Info.GetIntColumn(RaidManager.RaidID, (int)FieldRaidInfo.FIELD.RewardCharPoint);
		expLabel.text = exp.ToString();
		
		int gold = ClientTableDataBaseDefine.Raid_Info.GetIntColumn(RaidManager.RaidID, (int)FieldRaidInfo.FIELD.RewardGold);
		coinLabel.text = gold.ToString();
		
		string rewardItemIconName = ClientTableDataBaseDefine.Raid_Info.GetStringColumn(RaidManager.RaidID, (int)FieldRaidInfo.FIELD.RewardItemIcon);
		rewardSprite.spriteName = rewardItemIconName;
		
		string rewardItemName = ClientTableDataBaseDefine.Raid_Info.GetStringColumn(RaidManager.RaidID, (int)FieldRaidInfo.FIELD.RewardItemName);
		rewardLabel.text = Localization.Get(rewardItemName);
	}
	
	void DisplayRaidInfo()
	{
		string raidName = ClientTableDataBaseDefine.Raid_Info.GetStringColumn(RaidManager.RaidID, (int)FieldRaidInfo.FIELD.RaidName);
		raidNameLabel.text = Localization.Get(raidName);
		
		string raidObject = ClientTableDataBaseDefine.Raid_Info.GetStringColumn(RaidManager.RaidID, (int)FieldRaidInfo.FIELD.RaidMission);
		raidObjectLabel.text = Localization.Get(raidObject);
	}
	
	/// <summary>
	/// The requirement is read from the NeedShoes column of the raid's stage and compared with
	/// AccountDataManager.mandolin. Equal counts are enough: 3 against a need of 3 passes.
	/// </summary>
	bool IsEnoughShoes()
	{
		int stageID = ClientTableDataBaseDefine.Raid_Info.GetIntColumn(RaidManager.RaidID, (int)FieldRaidInfo.FIELD.StageID);
		int needShoesCount = ClientTableDataBaseDefine.Stage.GetIntColumn(stageID, (int)FieldStageInfo.FIELD.NeedShoes);
		if(AccountDataManager.mandolin >= needShoesCount) {
			return true;
		}
		
		return false;
	}
	
	/* 레이드 보스 탭 */
	public void OnTab1stMonsterButton()
	{
		// The stage is set before RefreshAll, then the boss texture is loaded in the background.
		// The other two tabs do the same for bosses 2 and 3.
		RaidManager.RaidID = 1;
		RaidManager.StageID = ClientTableDataBaseDefine.Raid_Info.GetIntColumn(RaidManager.RaidID, (int)FieldRaidInfo.FIELD.StageID);

		RefreshAll();
		StartCoroutine(LoadMonsterTexture());
	}
	
	public void OnTab2ndMonsterButton()
	{
		RaidManager.RaidID = 2;
		RaidManager.StageID = ClientTableDataBaseDefine.Raid_Info.GetIntColumn(RaidManager.RaidID, (int)FieldRaidInfo.FIELD.StageID);

		RefreshAll();
		StartCoroutine(LoadMonsterTexture());
	}
	
	public void OnTab3rdMonsterButton()
	{
		RaidManager.RaidID = 3;
		RaidManager.StageID = ClientTableDataBaseDefine.Raid_Info.GetIntColumn(RaidManager.RaidID, (int)FieldRaidInfo.FIELD.StageID);

		RefreshAll();
		StartCoroutine(LoadMonsterTexture());
	}
	
	/* 버튼들 */
	public void OnClickCreateButton()
	{
		if(IsEnoughShoes() == false) {
			Main.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Warning"), Localization.Get("msg_NotEnough_Shoes"));
			return;
		}
		
		// The player who creates the room is the leader. Finding a room or quick start makes the
		// player MEMBER1 instead.
		RaidManager.PlayerTeam = TeamMember.FLAG.LEADER;

		if(ClientGlobalDefine.clientOnly == false) {
			// The public or private toggle choice is sent as the accept flag. The room number is 0
			// when creating a room.
			sbyte _IAcceptFlag = RaidManager.IsPublicRoom;
			RaidManager.SendRaidMatchReq(_CM_QRY_RAID_MATCH_FLAG.FLAG.MAKE_ROOM, (uint)RaidManager.RaidID, 0, _IAcceptFlag);
		}
		else {
			// Client-only mode uses a placeholder opponent and opens the ready page without a
			// server.
			RaidManager.SetOtherPlayerInfo("TestPlayer", 10, string.Empty);
			GoToReadyPage();
		}
	}
	
	/// <summary>
	/// Shows the ready page, then closes this page's popup and any open popup dialog.
	/// </summary>
	public void GoToReadyPage()
	{
		if(readyPage != null) {
			readyPage.gameObject.SetActive(true);
		}
		
		HidePopup();
		Main.Instance.HidePopupDialog();
	}
	
	public void HidePopup()
	{
		if(popup != null) {
			popup.Hide();
		}
	}
	
	public void OnTabPublicButton()
	{
		RaidManager.IsPublicRoom = 1;
	}
	
	public void OnTabPrivateButton()
	{
		RaidManager.IsPublicRoom = 0;
	}
	
	public void OnClickFindRoomButton()
	{
		if(IsEnoughShoes() == false) {
			Main.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Warning"), Localization.Get("msg_NotEnough_Shoes"));
			return;
		}
		
		RaidManager.PlayerTeam = TeamMember.FLAG.MEMBER1;
		popup.SetInputRoomNumber();
	}
	
	public void OnClickQuickStartButton()
	{
		if(IsEnoughShoes() == false) {
			Main.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Warning"), Localization.Get("msg_NotEnough_Shoes"));
			return;
		}

		RaidManager.PlayerTeam = TeamMember.FLAG.MEMBER1;
		popup.SetSearch();

		if(ClientGlobalDefine.clientOnly == false) {
			// Quick start always sends an accept flag of 1, whatever the public or private toggle
			// is set to.
			RaidManager.SendRaidMatchReq(_CM_QRY_RAID_MATCH_FLAG.FLAG.RANDOM_SEARCH, (uint)RaidManager.RaidID, 0, 1);
		}
		else {
			StartCoroutine(TestMatching());
		}
	}

	/// <summary>
	/// Stands in for a server match in client-only mode: after two seconds it fills in a
	/// placeholder opponent and moves to the ready page.
	/// </summary>
	IEnumerator TestMatching()
	{
		yield return new WaitForSeconds(2.0f);
		
		RaidManager.SetOtherPlayerInfo("TestPlayer", 10, string.Empty);
		GoToReadyPage();
		popup.Hide();
	}
}
