/*
 * Drives a gacha lobby page with two tabs, garnet and friend. The first enable loads a background
 * from an asset bundle; every enable then refreshes server time. When the refresh returns, the
 * page shows the active tab's panel, a free or paid button for each tab depending on its cooldown,
 * and costs read from a table. Update counts cooldown labels down while a stored cooldown is
 * non-zero. Buy buttons hide this page and hand a gacha type to HeroGachaBuyPage. Tab jumps
 * cross-fade the panels, and the animation-end handlers use _fadeActive to hide the old panel only
 * while that fade is still pending.
 */
using UnityEngine;

public class GachaPage : RevertiblePage {
	/// <summary>
	/// Selects the tab that EnableUI shows. It is set by the open-page entry points and by tab
	/// jumps, and it persists across re-enables.
	/// </summary>
	public enum ActiveType {
		Garnet,
		Friend
	}
	
	/// <summary>
	/// Marks a cross-fade in progress so the matching animation-end handler knows which panel to
	/// hide. None means no fade is pending.
	/// </summary>
	public enum FadeActiveType {
		None,
		Garnet,
		Friend
	}

	public UITexture _blurTexture;
	public HeroGachaBuyPage _heroGachaBuyPage;
	public UIPanel _garnetGachaPanel;
	public UIPanel _friendGachaPanel;

	public GameObject _garnetFreeBtn;
	public GameObject _garnetOneBtn;

	public GameObject _friendFreeBtn;
	public GameObject _friendOneBtn;

	public UILabel _garnetFreeTimeLabel;
	public UILabel _friendFreeTimeLabel;

	public TweenAlpha _garnetGarchaTween;
	public TweenAlpha _friendGachaTween;

	public UILabel _garnetOneCountLabel;
	public UILabel _garnetTenCountLabel;	
	public UILabel _friendOneCountLabel;
	public UILabel _friendTenCountLabel;

	public GameObject _garnetTabGo;
	public GameObject _friendTabGo;
	public GameObject _garnetTabPressGo;
	public GameObject _friendTabPressGo;

	public Transform _backgroundMain;

	/// <summary>
	/// The background instance, loaded once. While it is null, OnEnable loads it and the server
	/// time refresh runs from the load callback instead.
	/// </summary>
	private GameObject _loadBackground;

	ActiveType				_activeType			= ActiveType.Garnet;
	FadeActiveType			_fadeActive			= FadeActiveType.None;

	/// <summary>
	/// The last cooldown shown for each tab. A value of zero stops Update polling that tab.
	/// EnableUI sets it only when it finds a cooldown running.
	/// </summary>
	uint					_preGarnetTime		= 0;
	uint					_preFriendTime		= 0;

	public string					_backGroundBundleName	= string.Empty;
	public string					_backGroundAssetName	= string.Empty;

	/// <summary>
	/// The tab is set before opening so that EnableUI shows it.
	/// </summary>
	public void OnClickOpenPageGarnet(){
		_activeType = ActiveType.Garnet;
		OnClickOpenPage();
	}
	public void OnClickOpenPageFriend(){
		_activeType = ActiveType.Friend;
		OnClickOpenPage();
	}

	public override void ResourceMenuShow(){
		if(ResourceMenu.Instance != null) {
			ResourceMenu.Instance.SetDisplayType(this, ResourceMenu.GoodsGroup.Gacha);
		}
	}

	public override void RefreshAll (){
		base.RefreshAll ();
		// A refresh leaves this page through GoBack instead of redrawing it.
		ISingletonDontDestroy<Main>.Instance.GoBack ();
	}

	protected override void OnEnable (){
		base.OnEnable ();
		// On the first enable, the wait indicator is shown and the background loads, and SendTime
		// then runs from InstanceCallBack. Later enables skip the load.
		if(_loadBackground == null){
			ISingletonDontDestroy<Main>.Instance.ShowWait();
			StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine( _backGroundBundleName, _backGroundAssetName, new ABFunction( InstanceCallBack ), SafeInstantiater.InstantiateType.UI, true, ABLoadingType.Lobby) );
		}else{
			SendTime();
		}
	}

	void RecvServerTimeCallBack() {
		EnableUI();

	}

	private bool InstanceCallBack(Object obj, string abName) {
		_loadBackground = obj as GameObject;
		// Combines the background's child meshes for static batching before it is reparented under
		// _backgroundMain.
		StaticBatchingUtility.Combine(_loadBackground);
		_loadBackground.transform.parent = _backgroundMain;
		SendTime();
		return true;
	}

	/// <summary>
	/// true shows the friend tab pressed and the garnet tab unpressed; false does the reverse. In
	/// each pair, only one of the pressed and unpressed objects is active.
	/// </summary>
	private void SetTap(bool isFriend){
		if(isFriend){
			_garnetTabPressGo.SetActive(false);
			_garnetTabGo.SetActive(true);
			_friendTabPressGo.SetActive(true);
			_friendTabGo.SetActive(false);
		}else{
			_garnetTabPressGo.SetActive(true);
			_garnetTabGo.SetActive(false);
			_friendTabPressGo.SetActive(false);
			_friendTabGo.SetActive(true);
		}
	}

	private void SendTime(){
		ISingletonDontDestroy<Main>.Instance.ShowWait ();
		// Client-only mode skips the request and runs the callback at once, so EnableUI still
		// hides the wait indicator.
		if (ClientGlobalDefine.clientOnly) {
			RecvServerTimeCallBack();
			return;
		}
		AccountDataManager.SendRefreshServerTime (new AccountDataManager.OnRecvServerTimeCallBack (RecvServerTimeCallBack));
	}

	private void EnableUI(){
		// Any pending fade is cleared, since the active panel is shown at full alpha with no
		// cross-fade left to finish.
		_fadeActive = FadeActiveType.None;
		ISingletonDontDestroy<Main>.Instance.HideWait ();
		switch(_activeType){
		case ActiveType.Garnet:
			SetTap(false);
			_garnetGachaPanel.gameObject.SetActive(true);
			_garnetGachaPanel.alpha = 1;
			_garnetGarchaTween.PlayForward();
			_friendGachaPanel.gameObject.SetActive(false);
			break;
		case ActiveType.Friend:
			SetTap(true);
			_friendGachaPanel.gameObject.SetActive(true);
			_friendGachaPanel.alpha = 1;
			_friendGachaTween.PlayForward();
			_garnetGachaPanel.gameObject.SetActive(false);
			break;
		}

		// A cooldown of zero or less shows the free button. Otherwise the paid button and a
		// countdown are shown, and storing the cooldown lets Update keep the countdown running.
		if(AccountDataManager.ServerGachaGarnetCoolTime <= 0) {
			_garnetFreeBtn.SetActive(true);
			_garnetOneBtn.SetActive(false);
		} else {
			_garnetFreeBtn.SetActive(false);
			_garnetOneBtn.SetActive(true);
			_preGarnetTime = AccountDataManager.GetGachaGarnetCoolTime();
			_garnetFreeTimeLabel.text = ClientGameDefine.TimeCalc(AccountDataManager.GetGachaGarnetCoolTime(), true);
		}
		if(AccountDataManager.ServerGachaFriendCoolTime <= 0) {
			_friendFreeBtn.SetActive(true);
			_friendOneBtn.SetActive(false);
		} else {
			_friendFreeBtn.SetActive(false);
			_friendOneBtn.SetActive(true);
			_preFriendTime = AccountDataManager.GetGachaFriendCoolTime();
			_friendFreeTimeLabel.text = ClientGameDefine.TimeCalc(AccountDataManager.GetGachaFriendCoolTime(), true);
		}

		// The cost labels read EX_BUY_COM_COST_VALUE from GachaStore rows 2 to 5. HeroGachaBuyPage
		// reads the same column, using the gacha type cast to int as the row.
		_garnetOneCountLabel.text = ClientTableDataBaseDefine.GachaStore.GetintColumn(2, FieldGachaStore.FIELD.EX_BUY_COM_COST_VALUE).ToString();
		_garnetTenCountLabel.text = ClientTableDataBaseDefine.GachaStore.GetintColumn(3, FieldGachaStore.FIELD.EX_BUY_COM_COST_VALUE).ToString();
           _friendOneCountLabel.text = ClientTableDataBaseDefine.GachaStore.GetintColumn(4, FieldGachaStore.FIELD.EX_BUY_COM_COST_VALUE).ToString();
		_friendTenCountLabel.text = ClientTableDataBaseDefine.GachaStore.GetintColumn(5, FieldGachaStore.FIELD.EX_BUY_COM_COST_VALUE).ToString();
	}

	/// <summary>
	/// Each cooldown is polled only while its stored value is non-zero, and its label is rewritten
	/// only when the value changes. The value is a uint, so the &lt;= 0 test holds only at exactly
	/// 0; the tab then swaps to the free button, and storing 0 stops further polling. Example:
	/// stored 5, then a read of 4, rewrites the label; a later read of 0 shows the free button.
	/// </summary>
	void Update(){
		if(_preGarnetTime != 0) {
			uint time = AccountDataManager.GetGachaGarnetCoolTime();
			if(_preGarnetTime != time) {
				_garnetFreeTimeLabel.text = ClientGameDefine.TimeCalc(time, true);
			}
			_preGarnetTime = time;
			if(_preGarnetTime <= 0){
				_garnetFreeBtn.SetActive(true);
				_garnetOneBtn.SetActive(false);
			}
		}
		if(_preFriendTime != 0) {
			uint time = AccountDataManager.GetGachaFriendCoolTime();
			if(_preFriendTime != time) {
				_friendFreeTimeLabel.text = ClientGameDefine.TimeCalc(time, true);
			}
			_preFriendTime = time;
			if(_preFriendTime <= 0){
				_friendFreeBtn.SetActive(true);
				_friendOneBtn.SetActive(false);
			}
		}
	}

	public void OnClickBuyOneGarnetButton() {
		// Each buy button hides this page before opening the buy page with its own gacha type.
		this.gameObject.SetActive(false);
		_heroGachaBuyPage.OpenPage(ClientGameDefine.eGachaType.OneGarnet);
	}
	public void OnClickBuyTenGarnetButton() {
		this.gameObject.SetActive(false);
		_heroGachaBuyPage.OpenPage(ClientGameDefine.eGachaType.TenGarnet);
	}
	public void OnClickBuyFreeGarnetButton() {
		this.gameObject.SetActive(false);
		_heroGachaBuyPage.OpenPage(ClientGameDefine.eGachaType.FreeGarnet);
	}

	public void OnClickBuyOneFriendButton() {
		this.gameObject.SetActive(false);
		_heroGachaBuyPage.OpenPage(ClientGameDefine.eGachaType.OneFriend);
	}
	public void OnClickBuyTenFriendButton() {
		this.gameObject.SetActive(false);
		_heroGachaBuyPage.OpenPage(ClientGameDefine.eGachaType.TenFriend);
	}
	public void OnClickBuyFreeFriendButton() {
		this.gameObject.SetActive(false);
		_heroGachaBuyPage.OpenPage(ClientGameDefine.eGachaType.FreeFriend);
	}

	/// <summary>
	/// Fades the garnet panel out and fades the friend panel in from the tween's start alpha. The
	/// garnet panel stays active until OnAnimationEndJumpFriend finds _fadeActive still set to
	/// Friend.
	/// </summary>
	public void OnClickJumpFriendGacha() {
		_fadeActive = FadeActiveType.Friend;
		_garnetGarchaTween.PlayReverse();
		_friendGachaPanel.gameObject.SetActive(true);
		_friendGachaPanel.alpha = _friendGachaTween.from;
		_friendGachaTween.PlayForward();
		_activeType = ActiveType.Friend;
		SetTap(true);
	}
	public void OnClickJumpGarnetGacha() {
		_fadeActive = FadeActiveType.Garnet;
		_friendGachaTween.PlayReverse();
		_garnetGachaPanel.gameObject.SetActive(true);
		_garnetGachaPanel.alpha = _garnetGarchaTween.from;
		_garnetGarchaTween.PlayForward();
		_activeType = ActiveType.Garnet;
		SetTap(false);
	}

	/// <summary>
	/// Does nothing if a later jump or EnableUI has changed _fadeActive, so a stale animation end
	/// never hides the panel now in use.
	/// </summary>
	public void OnAnimationEndJumpFriend() {
		if(_fadeActive == FadeActiveType.Friend) {
			_fadeActive = FadeActiveType.None;
			_garnetGachaPanel.gameObject.SetActive(false);
		}
	}

	public void OnAnimationEndJumpGarnet() {
		if(_fadeActive == FadeActiveType.Garnet) {
			_fadeActive = FadeActiveType.None;
			_friendGachaPanel.gameObject.SetActive(false);
		}
	}
}
