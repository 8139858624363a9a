/*
 * Runs the equipment crafting screen: an entry method stores the item to craft and opens the page,
 * which narrows the equipment list to matching items so the player can pick a material from it.
 * Each pick, and each enable, goes through RefreshAll, which redraws the chosen item, the
 * material, the guide text and the buttons with a cost derived from the item's limit level.
 * Crafting is confirmed through EquipCraftingPopup, which calls StartCrafting; online this sends a
 * request whose reply updates the item and the gold before the crafting event scene is shown,
 * offline the scene is shown at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EquipCraftingPage : RevertiblePage
{
	public UITexture	blurTexture;

	public EquipManagerPageHandler mainEquipHandler;

	public UILabel	selectItemNameLabel;
	public UILabel	craftingValueLabel;
	public UILabel	guideLabel;
	public UILabel	costLabel;

	public GameObject	selectItemSlot;
	public GameObject	materialItemSlot;

	public GameObject	itemIconPrefab;

	public GameObject readyStateButton;
	public GameObject startStateButton;

	public string successEffectName;
	/// <summary>
	/// Instance loaded by PlaySuccessEffect; kept so a later call can destroy it before loading a
	/// new one.
	/// </summary>
	private GameObject successEffect;
	
	public AudioClip successEffectSound;

	public GameObject uiPage;
	public GameObject lobbyScene;

	public EquipCraftingPopup equipCraftingPopup;

	/// <summary>
	/// Root of the loaded event scene, found after the first load; while null, ShowCraftEvent loads
	/// the scene again.
	/// </summary>
	private GameObject eventScene;

	private MainEquipmentSlot selectItemIcon;
	private MainEquipmentSlot materialItemIcon;

	/// <summary>
	/// A material key of 0 means no material is chosen: DisplayGuideText and IsReadyToEnhance test
	/// for it, and Reset writes it.
	/// </summary>
	private Int64 selectItemUniqueKey;
	private Int64 materialItemUniqueKey;
	private Int64 heroUniqueKey;
	/// <summary>
	/// Records which entry method opened the page; heroUniqueKey is only set by the equipped-item
	/// path.
	/// </summary>
	private bool isEquiped;

	protected override void Awake()
	{
        base.Awake();

        // The reply handler is registered in Awake, before any SendCrafting can run; in
        // client-only mode there is no server reply to handle.
        if(!ClientGlobalDefine.clientOnly)
        {
		    NetInit();
        }
		Initialize();
	}

	private void Start()
	{
		// Every slot click in the equipment list is routed to OnClickMainEquip, which picks or
		// clears the material.
		mainEquipHandler.SetCallFunc(OnClickMainEquip);
	}

	private void Initialize()
	{
		// Each icon is parented before its local position and scale are set, so both are relative
		// to its slot; the slot's IconScaleModifier then copies itself onto the child and rescales
		// the new icon.
		GameObject	newItemIcon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
		newItemIcon.name = "SelectItemIcon";
		newItemIcon.transform.parent = selectItemSlot.transform;
		newItemIcon.transform.localPosition = Vector3.zero;
		newItemIcon.transform.localScale = Vector3.one;
		selectItemIcon = newItemIcon.GetComponentInChildren<MainEquipmentSlot>();

		IconScaleModifier scaleModifier = selectItemSlot.GetComponent<IconScaleModifier>();
		scaleModifier.CopyComponentToChild();
		scaleModifier.UpdateScale(newItemIcon);

		GameObject	materialItemIcon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
		materialItemIcon.name = "MaterialItemIcon";
		materialItemIcon.transform.parent = materialItemSlot.transform;
		materialItemIcon.transform.localPosition = Vector3.zero;
		materialItemIcon.transform.localScale = Vector3.one;
		this.materialItemIcon = materialItemIcon.GetComponentInChildren<MainEquipmentSlot>();

		scaleModifier = materialItemSlot.GetComponent<IconScaleModifier>();
		scaleModifier.CopyComponentToChild();
		scaleModifier.UpdateScale(materialItemIcon);
	}
	
	/// <summary>
	/// 인벤토리에서 페이지 열기 (빈 아이템 슬롯 상태)
	/// </summary>
	public void OnOpenPageWithInvenItem(Texture _blurTexture, Int64 _uniqueKey)
	{
		// selectItemUniqueKey must be stored before OnOpenPage, which looks the item up by that
		// key.
		isEquiped = false;
		selectItemUniqueKey = _uniqueKey;
		OnOpenPage(_blurTexture);
	}

	/// <summary>
	/// 장착 页에서 페이지 열기 (빈 아이템 슬롯 상태)
	/// </summary>
	public void OnOpenPageWithEquipedItem(Texture blurTexture, Int64 _heroUniqueKey, Int64 _uniqueKey)
	{
		isEquiped = true;
		selectItemUniqueKey = _uniqueKey;
		heroUniqueKey = _heroUniqueKey;
		OnOpenPage(blurTexture);
	}

	/// <summary>
	/// 열기
	/// </summary>
	/// <param name="_blurTexture"></param>
	public override void OnOpenPage(Texture _blurTexture)
	{
		base.OnOpenPage(_blurTexture);

		blurTexture.mainTexture = _blurTexture;

		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemUniqueKey);

		// No item (the equipment menu's button chooses none), or keys that are not in the Equipment
		// table, stop here, so the filter is never set and the page stays inactive.
		if(itemInfo == null || !ClientTableDataBaseDefine.Equipment.Check( itemInfo.uniqueID ))
		{
			return;
		}
		// The item's equip type picks the list category, and the UID filter narrows the list to
		// entries matching this item.
		TypeEQUIPTYPE.EQUIP_TYPE	equipType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(itemInfo.uniqueID, FieldEquipment.FIELD.EQUIP_TYPE);

		mainEquipHandler.SetCategory(equipType, 0);
		mainEquipHandler.SetFilterData(ItemDataManager.FilterType.FilterType_UID, itemInfo);

		// Activation fires OnEnable, which clears any earlier material and redraws the page.
		gameObject.SetActive(true);
	}

	private void Reset()
	{
		materialItemUniqueKey = 0;
		// Only the icon is hidden here; DisplayMaterialItem shows it again once a material's info
		// is found.
		materialItemIcon.gameObject.SetActive(false);
	}

	protected override void OnEnable()
	{
        base.OnEnable();

        Reset();
        RefreshAll();
	}
	//-------------------------------------------------------------------------------------

	private bool IsEnableCraftItem()
	{
		return true;
	}

	public override void RefreshAll()
	{
		base.RefreshAll();

        DisplaySelectItem();
		DisplayMaterialItem();
		DisplayGuideText();
		DisplayButton();
	}
		
	void DisplaySelectItem()
	{
		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo((long)selectItemUniqueKey);

		if(itemInfo==null)
		{
			return;
		}
		selectItemIcon.Display(itemInfo.uniqueID, false);

		String itemName = ClientTableDataBaseDefine.Equipment.GetStringColumn(itemInfo.uniqueID, FieldEquipment.FIELD.NAME, false);
		selectItemNameLabel.text = Localization.Get(itemName);


		// Shows the current limit level followed by a fixed step; a limit level of 30 reads "30 +
		// 4".
		craftingValueLabel.text = itemInfo.limitLevel.ToString() + " + " + 4u.ToString();
	}

	private void DisplayMaterialItem()
	{
		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo((long)materialItemUniqueKey);

		// When the key has no item info, the icon keeps whatever state Reset or an earlier call
		// left it in.
		if(itemInfo==null)
		{
			return;
		}
		materialItemIcon.Display(itemInfo.uniqueID, false);

		materialItemIcon.gameObject.SetActive(true);
	}

	private void DisplayGuideText()
	{
		if(materialItemUniqueKey==0)
		{
			guideLabel.gameObject.SetActive(true);
		}
		else
		{
			guideLabel.gameObject.SetActive(false);
		}
	}

	private void DisplayButton()
	{
		// Without a material, or without enough gold, only the ready-state button is shown; the
		// cost label is filled in either case.
		if(!IsReadyToEnhance())
		{
			readyStateButton.SetActive(true);
			startStateButton.SetActive(false);
		}
		else
		{
			readyStateButton.SetActive(false);
			startStateButton.SetActive(true);
		}

		costLabel.text = GetCost().ToString();
	}

	/// <summary>
	/// 강화 준비 되었는가
	/// </summary>
	private bool IsReadyToEnhance()
	{
		if(materialItemUniqueKey==0)
		{
			return false;
		}
		if(!IsEnoughGold())
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Gold 가 충분한가
	/// </summary>
	private bool IsEnoughGold()
	{
		// A cost of 0, from an unlisted limit level, passes whenever gold is not negative.
		if( AccountDataManager.gold < GetCost() )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 필요한 비용을 리턴한다.
	/// </summary>
	/// <returns></returns>
	private int	GetCost()
	{
		int grade = GetCraftGrade();

		if(grade==0)
		{
			return 0;
		}

		// The grade is the row key into the enchant table; for a limit level of 40, grade 3 and
		// the row 3 NEED_GOLD value are used.
		int cost = ClientTableDataBaseDefine.Weapon_Ult_Enchant_Info.GetIntColumn( grade, FieldWeaponUltEnchantInfo.FIELD.NEED_GOLD );

		return cost;
	}

	private int GetCraftGrade()
	{
		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo((long)selectItemUniqueKey);

		if(itemInfo==null)
		{
			return 0;
		}

		// Only limit levels 30 to 50 in steps of 5 map to grades 1 to 5; any other level, such as
		// 32, gives 0 and so a cost of 0.
		switch((int)itemInfo.limitLevel)
		{
		case 30:
			return 1;
		case 35:
			return 2;
		case 40:
			return 3;
		case 45:
			return 4;
		case 50:
			return 5;
		}

		return 0;
	}


	//-------------------------------------------------------------------------------------

	/// <summary>
	/// 메인 장비 아이템이 선택되었을때
	/// </summary>
	public void OnClickMainEquip(GameObject obj, bool enable)
	{
		MainEquipmentSlot slot = obj.GetComponent<MainEquipmentSlot>();
		
		if(slot==null)
		{
			return;
		}
		
		// Clicking the slot that is already the material clears it; clicking any other slot
		// replaces it.
		if(materialItemUniqueKey==slot.uniqueKey)
		{
			Reset();
		}
		else
		{
			materialItemUniqueKey = slot.uniqueKey;
		}
		
		RefreshAll();
	}

	//-------------------------------------------------------------------------------------

	/// <summary>
	/// 강화 버튼을 눌렀을때
	/// </summary>
	public void OnClickCraft()
	{
		if( !IsEnoughGold() )
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_NotEnough_Gold_And_Buy"), null, Localization.Get("Cancel"), OnConfirmGoToShop, Localization.Get("Confirm"));
			return;
		}

		// The popup receives the keys and the cost computed now; its confirm button later calls
		// StartCrafting.
		equipCraftingPopup.Set(EquipCraftingPopup.State.Ready, selectItemUniqueKey, materialItemUniqueKey, GetCost());
	}

	private void	OnConfirmGoToShop()
	{

	}

	/// <summary>
	/// 추출 이벤트로 넘어간다.
	/// </summary>
	private void ShowCraftEvent()
	{
		ResourceMenu.Instance.OnHide();

		// The first call loads the scene from its asset bundle; later calls reuse the cached root
		// and only switch the lobby and UI pages off.
		if(eventScene==null)
		{
			StartCoroutine( LoadForageScene() );
		}
		else
		{
			eventScene.SetActive(true);

			lobbyScene.SetActive(false);
			uiPage.SetActive(false);
		}
	}

	private void Update()
	{

	}

	/// <summary>
	/// 로비 UI 씬과 로비 배경씬을 언로드한다.
	/// 추출 이벤트의 씬을 로드한다.
	/// </summary>
	private IEnumerator LoadForageScene()
	{
		ResourceMenu.Instance.OnHide();

		string sceneName = "Forage_2D";
		string bundleName = "scene/forage.abd";
	
		// OnCompleteAddScene runs when the bundle scene has loaded and hides the lobby.
		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadLevel(bundleName, sceneName, OnCompleteAddScene, true));
	}

	/// <summary>
	/// 추출 이벤트 씬 Default처리
	/// </summary>
	/// <param name="_obj"></param>
	/// <param name="_bundleName"></param>
	/// <returns></returns>
	private bool OnCompleteAddScene(UnityEngine.Object _obj, string _bundleName)
	{
		lobbyScene.SetActive(false);
		uiPage.SetActive(false);

		// Caching the root here is what lets ShowCraftEvent skip the load next time.
		eventScene = GameObject.Find("Forage_2D");

		return true;
	}

    public void StartCrafting()
    {
        if (ClientGlobalDefine.clientOnly)
        {
            ShowCraftEvent();
        }
        else
        {
            SendCrafting();
        }
    }

	private void PlaySuccessEffect()
	{
		// Destroys the effect from a previous call, so one instance at most stays under the slot.
		if(successEffect!=null)
		{
			GameObject.Destroy( successEffect);
			successEffect = null;
		}
		
		StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("effect/ui.abd", successEffectName, OnLoadCompleteSuccessEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
	}

	/// <summary>
	/// 이팩트 로드가 완료되었을때
	/// </summary>
	private bool OnLoadCompleteSuccessEffect(UnityEngine.Object obj, string abName)
	{
		if(obj==null)
		{
			// On a failed load the bundle is unloaded and false is returned; successEffect stays
			// null.
			AssetBundleManager.UnloadAssetBundle(abName,false);
			return false;
		}

		Transform	parent = selectItemSlot.transform;

		successEffect = (GameObject)obj;

		// The effect is parented to the chosen item's slot and given its position and rotation, at
		// unit scale.
		successEffect.transform.SetParent(parent);
		successEffect.transform.localScale = new Vector3(1,1,1);
		successEffect.transform.position = parent.position;
		successEffect.transform.rotation = parent.rotation;

		ISingletonWithPrefab<SoundManager>.Instance.PlayOneShot(successEffectSound, SoundManager.SoundType.Effect);

		return true;
	}

	/// <summary>
	/// 인챈트가 성공했을때 팝업을 띄운다.
	/// </summary>
	/// <returns>The success dialog.</returns>
	private IEnumerator DelaySuccessDialog()
	{
		yield return new WaitForSeconds(2.5f);
		ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_BLACKSMITH_ENHANCE_SUCCESS"));
	}

	private void NetInit()
	{
		// RecvCrafting handles incoming packet 65; SendCrafting sends packet 64.
		Net.Instance.AddNetworkFunction(65, RecvCrafting);
	}	

	public void SendCrafting()
	{
		// The wait indicator shown here is hidden at the start of RecvCrafting, whatever the reply
		// holds.
		ISingletonDontDestroy<Main>.Instance.ShowWait();

		ClientNetwork.PacketSend	packet = Net.Instance.GetPacketSend( 64 );
		// packet.Add takes its argument by ref, so local copies are passed rather than the fields
		// themselves.
		Int64	selectItemUniqueKey = this.selectItemUniqueKey;
		Int64	materialItemUniqueKey = this.materialItemUniqueKey;
		packet.Add(ref selectItemUniqueKey);
		packet.Add(ref materialItemUniqueKey);
		Net.Instance.SendPacket(packet);
	}
	
	private bool RecvCrafting(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();

        if(packet == null)
        {
			return false;
        }

		Int16	compound = 0;
		Int64	selectItemKey = 0;
		byte	limitLevel = 0;
		UInt16	needGold = 0;
		
		// Fields are read in a fixed order, result code, item key, new limit level, gold spent,
		// which has to match the reply's layout.
		packet.parse(ref compound);
		packet.parse(ref selectItemKey);
		packet.parse(ref limitLevel);
		packet.parse(ref needGold);

		if(compound != (short)EN_MESSAGE_FLAG.FLAG.SM_RESPONSE_SUCCEED)
		{
			// On any result other than success the flag name is shown and neither the item nor the
			// gold is changed.
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)compound).ToString(), false);
			return false;
		}

		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemKey);

		if(!ClientTableDataBaseDefine.Equipment.Check( itemInfo.uniqueID ))
		{
			return false;
		}

		// The cached item info and the gold are updated locally from the reply, before the event
		// scene is shown.
		itemInfo.limitLevel = limitLevel;
		AccountDataManager.gold -= needGold;

		ShowCraftEvent();

		return true;
	}

}
