/*
 * Runs a hero gacha purchase. OpenPage stores the gacha type and opens the page. Each enable or
 * re-buy fills the confirm button, the repeat button and the owned-currency label from the
 * GachaStore row for that type. Confirming checks hero slot space and funds, blocks touch, and
 * sends a request. The reply, or a locally generated result in client-only mode, supplies hero
 * keys; ShowCardAction turns their star ranks into book flags for GachaBookCreateComponent and
 * starts the card animation. When the animation ends, the page shows one hero or a confirm popup
 * listing several.
 */
using UnityEngine;
using System.Collections;

public class HeroGachaBuyPage : RevertiblePage {

	/// <summary>
	/// Keys of the heroes from the last pull. This is null until a result arrives, and both
	/// ShowCardAction and CardAnimationCallBack read it.
	/// </summary>
	long[] _openHeroUniqueKey = null;

	private ClientGameDefine.eGachaType _gachaType = ClientGameDefine.eGachaType.OneFriend;
	public UITexture _blurTexture;
	public UILabel _confirmButtonLabel;
	public UISprite _confirmButtonIcon;
	public UISprite _infoViewIcon;
	public UILabel _oneMoreButtonLabel;
	public UISprite _oneMoreButtonIcon;
	public UILabel _costLabel;

	public GameObject _infoPopup;

	public HeroViewPopup _heroViewPopup;
	public HeroGachaConfirm _heroGachaConfirmPopup;

	public GachaBookCreateComponent _gachaBookCreateComponent;

	public void OpenPage(ClientGameDefine.eGachaType type){
		_gachaType = type;
		OnClickOpenPage();
	}

	/// <summary>
	/// Lets the player buy again without leaving the page. It clears the hero view steps, hides the
	/// multi-result confirm popup and refreshes the labels.
	/// </summary>
	public void OnReBuy(){
		_heroViewPopup.DisableAllStep();
		_heroGachaConfirmPopup.gameObject.SetActive(false);
		OnEnableData();
	}

	protected override void OnEnable() {
		OnEnableData();
		base.OnEnable();
	}

	private void OnEnableData() {
		// The integer value of the gacha type is the GachaStore row, so each type has its own cost
		// type and value. COST_PAIDGARNET shows the combined garnet total, while COST_GARNET shows
		// the two amounts separately; both use the garnet icon. Any other cost type shows
		// Purchase_None and clears the confirm icon and cost label, leaving the repeat button and
		// info icon unchanged.
		TypeCOSTTYPE.COST_TYPE costType = (TypeCOSTTYPE.COST_TYPE)ClientTableDataBaseDefine.GachaStore.GetintColumn((int)_gachaType, FieldGachaStore.FIELD.EX_BUY_COM_COST_TYPE);  
		switch(costType){
		case TypeCOSTTYPE.COST_TYPE.COST_GARNET:
			int buyCostoneCount = ClientTableDataBaseDefine.GachaStore.GetintColumn((int)_gachaType, FieldGachaStore.FIELD.EX_BUY_COM_COST_VALUE);
			_confirmButtonLabel.text = string.Format(Localization.Get("Purchase"), buyCostoneCount);
			_confirmButtonIcon.spriteName = ClientGameDefine.GetCommonAtlasCostTypeName(TypeCOSTTYPE.COST_TYPE.COST_GARNET);
			_infoViewIcon.spriteName = _confirmButtonIcon.spriteName;
			_oneMoreButtonLabel.text =_confirmButtonLabel.text;
			_oneMoreButtonIcon.spriteName = _confirmButtonIcon.spriteName;

			_costLabel.text = string.Format(Localization.Get("Garnet_Possession_Charged_Free"),
			                                AccountDataManager.garnet,
			                                AccountDataManager.freegarnet);
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_PAIDGARNET:
			int hillbuyCostoneCount = ClientTableDataBaseDefine.GachaStore.GetintColumn((int)_gachaType, FieldGachaStore.FIELD.EX_BUY_COM_COST_VALUE);
			_confirmButtonLabel.text = string.Format(Localization.Get("Purchase"), hillbuyCostoneCount);
			_confirmButtonIcon.spriteName = ClientGameDefine.GetCommonAtlasCostTypeName(TypeCOSTTYPE.COST_TYPE.COST_GARNET);
			_infoViewIcon.spriteName = _confirmButtonIcon.spriteName;
			_oneMoreButtonLabel.text =_confirmButtonLabel.text;
			_oneMoreButtonIcon.spriteName = _confirmButtonIcon.spriteName;
			
			_costLabel.text = string.Format(Localization.Get("Garnet_Possession"), AccountDataManager.garnet + AccountDataManager.freegarnet);
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_FRIENDSHIP_POINT:
			int buyCosttwoCount = ClientTableDataBaseDefine.GachaStore.GetintColumn((int)_gachaType, FieldGachaStore.FIELD.EX_BUY_COM_COST_VALUE);
			_confirmButtonLabel.text = string.Format(Localization.Get("Purchase"), buyCosttwoCount);
			_confirmButtonIcon.spriteName = ClientGameDefine.GetCommonAtlasCostTypeName(TypeCOSTTYPE.COST_TYPE.COST_FRIENDSHIP_POINT);
			_infoViewIcon.spriteName = _confirmButtonIcon.spriteName;
			_oneMoreButtonLabel.text =_confirmButtonLabel.text;
			_oneMoreButtonIcon.spriteName = _confirmButtonIcon.spriteName;

			_costLabel.text = string.Format(Localization.Get("Fp_Possession"), AccountDataManager.friendship_point);
			break;
		default :
			_confirmButtonLabel.text = Localization.Get("Purchase_None");
			_confirmButtonIcon.spriteName = string.Empty;
			_costLabel.text = string.Empty;
			break;
		}
		_heroViewPopup.Active(HeroViewPopup.eBackgroundStat.popup);

		_infoPopup.SetActive(true);
	}
	
	public override void ResourceMenuShow(){
		if(ResourceMenu.Instance != null) {
			ResourceMenu.Instance.OnHide();
		}
	}
	
	public void OnClose() {
		_heroViewPopup.DisableAllStep();
		ResourceMenu.Instance.OnClickBackButton();
	}

	public void OnClickConfirm() {
		// When the hero list has no free slot, the pull is stopped and a dialog offers the slot
		// store through OnClickSlotBuyConfirm.
		if(!ISingletonDontDestroy<AcquiredUnitList>.Instance.IsAddSlotCount()) {
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(
				PopupDialog.Type.TwoButton, 
				Localization.Get("Notice"), 
				Localization.Get("msg_Hero_ExpandIvenSlot"), 
				null, 
				null,
				OnClickSlotBuyConfirm);
			return;
		}

		TypeCOSTTYPE.COST_TYPE costType = (TypeCOSTTYPE.COST_TYPE)ClientTableDataBaseDefine.GachaStore.GetintColumn((int)_gachaType, FieldGachaStore.FIELD.EX_BUY_COM_COST_TYPE);  
		switch(costType){
		// Both garnet cost types compare the cost against garnet plus freegarnet. Example: holding
		// 100 and 50 against a cost of 200 fails and offers GarnetBuyPopup. Cost types without a
		// case skip the funds check.
		case TypeCOSTTYPE.COST_TYPE.COST_PAIDGARNET:case TypeCOSTTYPE.COST_TYPE.COST_GARNET:
			if(AccountDataManager.garnet + AccountDataManager.freegarnet < ClientTableDataBaseDefine.GachaStore.GetintColumn((int)_gachaType,FieldGachaStore.FIELD.EX_BUY_COM_COST_VALUE) ){
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(
					PopupDialog.Type.TwoButton, 
					Localization.Get("Notice"), 
					Localization.Get("msg_NotEnough_Garnet_And_Buy"), 
					null, 
					null, 
					GarnetBuyPopup);
				return;
			}
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_FRIENDSHIP_POINT:
			// Too few friendship points shows a notice with no follow-up action.
			if(AccountDataManager.friendship_point <  ClientTableDataBaseDefine.GachaStore.GetintColumn((int)_gachaType,FieldGachaStore.FIELD.EX_BUY_COM_COST_VALUE)){
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault
					                                   (PopupDialog.Type.TwoButton, 
					Localization.Get("Notice"), Localization.Get("msg_NotEnough_FriendsHeart"));
				return;
			}
			break;
		}
		_heroGachaConfirmPopup.OnClose();
		// Touch stays blocked until CardAnimationCallBack releases it.
		ISingletonDontDestroy<Main>.Instance.SetTouchBlock(true);
		SendGachaHero((byte)_gachaType);
	}

	/// <summary>
	/// Builds book flags from star ranks, where rank 4 and up counts as unique. A single result
	/// sets only the main book. With several results, the first unique hero becomes the main book
	/// and is left out of the array, so the array is one entry shorter whenever any hero is unique.
	/// Example: ranks 2, 5, 5, 3 give main true and flags false, true, false. The flags are set
	/// before the card animation step starts.
	/// </summary>
	void ShowCardAction() {
		_infoPopup.SetActive(false);

		_heroViewPopup.SetCardAnimationEndCallBack(CardAnimationCallBack);

		if( _openHeroUniqueKey.Length == 1 ) {
			ServerStat stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(_openHeroUniqueKey[0]);
			if(stat.starRank <= 3) {
				_gachaBookCreateComponent.SetBookData(null, false);
			} else {
				_gachaBookCreateComponent.SetBookData(null, true);
			}
		} else {
			System.Collections.Generic.List<bool> bookUnique = new System.Collections.Generic.List<bool>();
			bool isSetMainBook = false;
			for(int i = 0 ; i < _openHeroUniqueKey.Length ; i++ ){
				ServerStat stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(_openHeroUniqueKey[i]);
				if(stat.starRank <= 3) {
					bookUnique.Add(false);
				} else {
					if(isSetMainBook == false) {
						isSetMainBook	= true;
					} else {
						bookUnique.Add(true);
					}
				}
			}
			bool[] uniqueArray = new bool[bookUnique.Count];
			for(int i = 0 ; i < bookUnique.Count ; i++) {
				uniqueArray[i] = bookUnique[i];
			}
			_gachaBookCreateComponent.SetBookData(uniqueArray, isSetMainBook);
		}

		_heroViewPopup.Active(HeroViewPopup.eBackgroundStat.cardAnimation);
	}

	/// <summary>
	/// Runs when the card animation ends and releases touch. A single result shows that hero with
	/// its unit ID and rank, and quits the application with an error if its stat is missing.
	/// Several results block the back key and open the confirm popup with every key.
	/// </summary>
	void CardAnimationCallBack(){
		ISingletonDontDestroy<Main>.Instance.SetTouchBlock(false);

		if( _openHeroUniqueKey.Length == 1 ) {
			ServerStat stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(_openHeroUniqueKey[0]);
			if (stat == null) {
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(
					PopupDialog.Type.ConfirmButton, 
					Localization.Get("Warning"), 
					"Error Card Data", 
					new ClientGlobalDefine.OnEvent(ClientGameDefine.ApplicationQuit));	
				return;
			}
			int uniqueID = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitUniqueID(_openHeroUniqueKey[0]);
			_heroViewPopup.Active(uniqueID, stat.starRank ,_gachaType);
		} else {
			ISingletonDontDestroy<Main>.Instance.SetBlockBackKey(true);
			_heroViewPopup.Active(HeroViewPopup.eBackgroundStat.cardActive);
			_heroGachaConfirmPopup.ActiveConfirm(_openHeroUniqueKey, _gachaType);
		}
	}

	void GarnetBuyPopup(){
		StartCoroutine(PrepareringPopup());
	}

	/// <summary>
	/// The notice opens one frame later, outside the dialog callback that started it.
	/// </summary>
	IEnumerator PrepareringPopup() {
		yield return null;
		ISingletonDontDestroy<Main>.Instance.PopupDialogDefault( 
				PopupDialog.Type.ConfirmButton, 
				Localization.Get("Notice"), 
				Localization.Get("msg_preparering"));
		yield break;
	}

	/// <summary>
	/// Closes the confirm popup, then opens the store on its slot purchase tab.
	/// </summary>
	void OnClickSlotBuyConfirm(){
		_heroGachaConfirmPopup.OnClose();
		StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.BUY_SLOT);
	}

	#region Packet

	/// <summary>
	/// In client-only mode the result is generated by TestRecvGachaHero. Otherwise RecvGachaHero is
	/// registered for reply 173 before request 172 is sent with the gacha type widened to a short,
	/// and the wait indicator is shown.
	/// </summary>
	public bool SendGachaHero(byte type) {
		if(ClientGlobalDefine.clientOnly) {
			TestRecvGachaHero();
			return true;
		}

		Net.Instance.AddNetworkFunction( 173, new _NetworkFunction( RecvGachaHero ) ); 
		
		ClientNetwork.PacketSend sendPacket = Net.Instance.GetPacketSend(172);
		
		short gachaType = type;
		sendPacket.Add<short>(ref gachaType);
		
		Net.Instance.SendPacket( sendPacket );
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		return true;
	}

	/// <summary>
	/// In client-only mode this generates 11 heroes for TenGarnet, 10 for TenFriend and 1 for any
	/// other type. Each hero gets a random unique ID from 1 to 599 and a star rank from 1 to 5,
	/// since Random.Range excludes the integer maximum. Each key is the list count plus 11000, read
	/// before the hero is added. Outside client-only mode it goes straight to ShowCardAction with
	/// the existing keys.
	/// </summary>
	public void TestRecvGachaHero() {
		ISingletonDontDestroy<Main>.Instance.HideWait();

		if(ClientGlobalDefine.clientOnly){
			if(_gachaType == ClientGameDefine.eGachaType.TenGarnet){
				_openHeroUniqueKey = new long[11];
				for(int i = 0 ; i < _openHeroUniqueKey.Length ; i ++){
					int keyCount = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetList().Count + 11000;
					ServerStat serverStat = new ServerStat();
					serverStat.uniqueID = UnityEngine.Random.Range(1, 600);
					serverStat.starRank = UnityEngine.Random.Range(1, 6);
					ISingletonDontDestroy<AcquiredUnitList>.Instance.AddHero(keyCount, 1, serverStat);
					_openHeroUniqueKey[i] = keyCount;
				}
			}else if(_gachaType == ClientGameDefine.eGachaType.TenFriend){
				_openHeroUniqueKey = new long[10];
				for(int i = 0 ; i < _openHeroUniqueKey.Length ; i ++){
					int keyCount = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetList().Count + 11000;
					ServerStat serverStat = new ServerStat();
					serverStat.uniqueID = UnityEngine.Random.Range(1, 600);
					serverStat.starRank = UnityEngine.Random.Range(1, 6);
					ISingletonDontDestroy<AcquiredUnitList>.Instance.AddHero(keyCount, 1, serverStat);
					_openHeroUniqueKey[i] = keyCount;
				}
			}
			else{
				_openHeroUniqueKey = new long[1];
				int keyCount = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetList().Count + 11000;
				ServerStat serverStat = new ServerStat();
				serverStat.uniqueID = UnityEngine.Random.Range(1, 600);
				serverStat.starRank = UnityEngine.Random.Range(1, 6);
				ISingletonDontDestroy<AcquiredUnitList>.Instance.AddHero(keyCount, 1, serverStat);
				_openHeroUniqueKey[0] = keyCount;
			}
		}
		ShowCardAction();
	}

	/// <summary>
	/// The reply holds a short result code, a byte count, then that many long keys. A non-OK result
	/// shows the flag name and returns before ShowCardAction. A count of zero gives an empty key
	/// array, which ShowCardAction handles on its multi-result path with no flags and no main book.
	/// </summary>
	public bool RecvGachaHero(ClientNetwork.PacketRecv packet ) {
		ISingletonDontDestroy<Main>.Instance.HideWait();

		short result = 0;
		packet.parse<short>( ref result );
		
		if( result != (short)EN_MESSAGE_FLAG.FLAG.FLAG_OK ) {
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)result).ToString(), false);
			return false;
		}
		
		byte count = 0;
		packet.parse<byte>( ref count );

		_openHeroUniqueKey = new long[count];
		for(int i = 0 ; i < _openHeroUniqueKey.Length ; i++ ) {
			long uniquekey = 0;
			packet.parse<long>( ref uniquekey );
			_openHeroUniqueKey[i] = uniquekey;
		}
		ShowCardAction();
		return true;
	}
	#endregion
}
