/*
 * Shows a lobby popup for one equipment item, or for two items side by side, with their options
 * and action buttons. Each OpenWindow overload first hides the action buttons and reads the item's
 * equipment type from the Equipment table. It then either builds a main or regular equipment slot
 * under a slot position, or only fills the option grids. Finally it turns the mounting, enchant,
 * promotion and craft buttons back on according to ClientGameDefine checks. EnchantEffect loads
 * effect prefabs from asset bundles in two timed waves and keeps loading set until a delayed call
 * clears it, while the confirm callback stored by SetCallFunc runs once when the popup closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipPopup :  LobbyDirectnalPopup
{
	/// <summary>
	/// Chooses which of the mount and dismount buttons SetEquipPopupType shows.
	/// </summary>
	public enum EquipPopupType
	{
		Mounting,
		DisMounting
	};

	/// <summary>
	/// Action buttons; every use is null-checked, so a prefab may leave any of them unassigned.
	/// </summary>
	public GameObject mountingBtn_;
	public GameObject disMountingBtn_;
	public GameObject enchantBtn_;
	public GameObject promotionBtn_;
	public GameObject craftBtn_;

	public GameObject defaultContents_;
    /// <summary>
    /// slotPosition_ parents the first item's slot, slotPosition2_ the second item's slot in the
    /// comparison overload.
    /// </summary>
    public Transform slotPosition_;
    public Transform slotPosition2_;
	public GameObject mainSlotPrefab_;
    public GameObject equipSlotPrefab_;

    public UILabel defaultItemName_;
    public UILabel defaultItemDesc_;
    /// <summary>
    /// optionTypes_ holds option name rows shared by both items, and currentOptionValues_ and
    /// currentOptionValues2_ hold each item's values; CompareOptionValues pairs names with values
    /// by child index.
    /// </summary>
    public UIGrid optionTypes_;
    public UIGrid currentOptionValues_;
    public UIGrid currentOptionValues2_;
    /// <summary>
    /// One arrow per option row, shown by the comparison overload only where the option row at the
    /// same index is active.
    /// </summary>
    public UIGrid arrowGrid_;
	public UILabel popupTitle_;
	public UILabel popupMSG_;

	/// <summary>
	/// Owning page, assigned only by the hero overload of OpenWindow; the mount handlers and
	/// OnDisable use it.
	/// </summary>
	private EquipManagerPage info_;

	/// <summary>
	/// First item's slot components, created on first need and reused later; each Create call hides
	/// the other kind.
	/// </summary>
	private MainEquipmentSlot mainSlot_;
	private EquipmentSlot equipSlot_;
	/// <summary>
	/// Popup that CompareOptionValues compares against, kept so later calls can pass null.
	/// </summary>
	private EquipPopup compareOrther_;
	/// <summary>
	/// Hero the popup was opened for; the no-hero overloads set it to 0, which CheckCraftItem
	/// treats as no hero.
	/// </summary>
	private long _heroUniqueKey;

	/// <summary>
	/// Second item's slot pair, used only by the comparison overload.
	/// </summary>
	private MainEquipmentSlot mainSlot2_;
	private EquipmentSlot equipSlot2_;

    ClientGameDefine.CallFunc confirmCall_;
    ClientGameDefine.CallFunc closeCall_;

    /// <summary>
    /// Effect prefab names and bundles loaded by EnchantEffect and DelayEffect; an empty name skips
    /// that effect.
    /// </summary>
    public string _effectUIName = string.Empty;
    public string _effectAssetBundleName = string.Empty;

    public string _effectUIName2 = string.Empty;
    public string _effectAssetBundleName2 = string.Empty;

    public string _effectUIName3 = string.Empty;
    public string _effectUIName4 = string.Empty;
    public string _effectAssetBundleName3 = string.Empty;

    /// <summary>
    /// Parents for the loaded effect instances.
    /// </summary>
    public Transform effectTrans;
    public Transform effectTrans2;
    public Transform effectTrans3;

    public UISlider expSlider_;
    public UILabel exp_;
    /// <summary>
    /// True from EnchantEffect until EffectDelayClick; while it is set OnConfirm ignores clicks.
    /// </summary>
    public bool loading = false;

    /// <summary>
    /// Effect instances added by the load callbacks and destroyed at the start of the next
    /// EnchantEffect.
    /// </summary>
    private List<GameObject> listLoadGameObject = new List<GameObject>();

    /// <summary>
    /// Seconds between the first and second effect wave.
    /// </summary>
    public float delayTime = 0.5f;

	/// <summary>
	/// Returns the unique key of the item in the first slot of the given kind, or -1 when that slot
	/// was never created or the type is neither MAIN nor EQUIP. Only null is checked, so a hidden
	/// slot still returns its key.
	/// </summary>
	public long GetEquipmentSlotIndex(TypeEQUIPTYPE.EQUIP_TYPE type)
	{
		switch( type )
		{
		case TypeEQUIPTYPE.EQUIP_TYPE.MAIN:
			if( mainSlot_ != null )
				return mainSlot_.info_.uniqueKey;
			break;

		case TypeEQUIPTYPE.EQUIP_TYPE.EQUIP:
			if( equipSlot_ != null )
				return equipSlot_.info_.uniqueKey;
			break;
		}
		return -1;
	}

    /// <summary>
    /// Runs on any deactivation, including the SetActive(false) inside OnConfirm.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

		if (info_)
            info_.ClearEquipmentSelect();

        // Hides the overlay that EnchantEffect shows.
        LobbyPage.Instance.ldrController.SetVisible(false);

        // Clearing after the call makes the callback fire at most once per SetCallFunc.
        if (confirmCall_ != null)
        {
            confirmCall_();
            confirmCall_ = null;
        }
    }

    /// <summary>
    /// A later call replaces a confirm callback that has not fired yet.
    /// </summary>
    public void SetCallFunc(ClientGameDefine.CallFunc confirmCall, ClientGameDefine.CallFunc closeCall)
    {
        confirmCall_ = confirmCall;
        closeCall_ = closeCall;
    }

	/// <summary>
	/// Opens for one item seen from a hero; the slot for the item is always built, so its icon
	/// shows.
	/// </summary>
	public void OpenWindow(EquipPopup.EquipPopupType type, ItemDataManager.ItemInfo itemInfo, EquipManagerPage page, long heroUniqueKey)
    {
        if (mountingBtn_)
            mountingBtn_.SetActive(false);

        if (enchantBtn_)
            enchantBtn_.SetActive(false);

		if (promotionBtn_)
			promotionBtn_.SetActive(false);

		if( craftBtn_ )
			craftBtn_.SetActive(false);

		_heroUniqueKey = heroUniqueKey;

		// Runs after the buttons are hidden, so Mounting turns mountingBtn_ back on, and
		// CheckMountingItem below can still turn it off.
		SetEquipPopupType( type );

		info_ = page;

        // The type comes from the table row for the item's uniqueID; any type other than MAIN or
        // EQUIP builds no slot and leaves the grids as they were.
        TypeEQUIPTYPE.EQUIP_TYPE equipType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(itemInfo.uniqueID, FieldEquipment.FIELD.TYPE);

        switch (equipType)
        {
            case TypeEQUIPTYPE.EQUIP_TYPE.MAIN:
                CreateMainEquipSlot(itemInfo, optionTypes_, currentOptionValues_);
                break;
            case TypeEQUIPTYPE.EQUIP_TYPE.EQUIP:
                CreateEquipSlot(itemInfo, optionTypes_, currentOptionValues_);
                break;

            default: break;
        }

		// These checks run after _heroUniqueKey is set because each of them reads it.
		CheckMountingItem(itemInfo, heroUniqueKey);
        CheckEnchantItem(itemInfo);
        CheckPromotionItem(itemInfo);
        CheckCraftItem(itemInfo);

        base.gameObject.SetActive(true);
    }

	/// <summary>
	/// Sets the title and message labels when present, then defers to the no-hero overload.
	/// </summary>
	public void OpenWindow(ItemDataManager.ItemInfo itemInfo, string title, string msg, bool showIcon = false)
	{
		if( popupTitle_ )
			popupTitle_.text = title;

		if( popupMSG_ )
			popupMSG_.text = msg;

		OpenWindow (itemInfo, showIcon);
	}

	/// <summary>
	/// Opens for an item with no hero. With showIcon false no slot is touched and only the option
	/// grids and name labels are refreshed.
	/// </summary>
	public void OpenWindow(ItemDataManager.ItemInfo itemInfo, bool showIcon = false)
	{
		// 0 marks no hero, so CheckCraftItem takes its table-lookup branch and the other checks
		// receive 0.
		_heroUniqueKey = 0;

		if (mountingBtn_)
            mountingBtn_.SetActive(false);

        if (enchantBtn_)
            enchantBtn_.SetActive(false);

        if (promotionBtn_)
            promotionBtn_.SetActive(false);

        if (craftBtn_)
            craftBtn_.SetActive(false);

        TypeEQUIPTYPE.EQUIP_TYPE equipType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(itemInfo.uniqueID, FieldEquipment.FIELD.TYPE);

	    switch( equipType )
		{
	    case (TypeEQUIPTYPE.EQUIP_TYPE)TypeEQUIPTYPE.EQUIP_TYPE.MAIN:
		    if (showIcon)
			    CreateMainEquipSlot(itemInfo, optionTypes_, currentOptionValues_);
		    else
				RefreshEquipItemEnchantInfo(itemInfo, optionTypes_, currentOptionValues_);
		    break;

	    case (TypeEQUIPTYPE.EQUIP_TYPE)TypeEQUIPTYPE.EQUIP_TYPE.EQUIP:
		    if (showIcon)
			    CreateEquipSlot(itemInfo, optionTypes_, currentOptionValues_);
            else
                RefreshEquipItemEnchantInfo(itemInfo, optionTypes_, currentOptionValues_);            
            break;

            default: break;
        }

		CheckMountingItem(itemInfo);
        CheckEnchantItem(itemInfo);
        CheckPromotionItem(itemInfo);
        CheckCraftItem(itemInfo);

        base.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows two items for comparison, info1 in slotPosition_ and currentOptionValues_, info2 in
    /// slotPosition2_ and currentOptionValues2_, both sharing optionTypes_. The type of info1 alone
    /// decides whether both are drawn as main or regular equipment. In every MAIN or EQUIP branch
    /// info2 is refreshed last, so the shared name grid and the name labels end with info2's data.
    /// </summary>
    public void OpenWindow(ItemDataManager.ItemInfo info1, ItemDataManager.ItemInfo info2, bool showIcon1 = false, bool showIcon2 = false, bool PromotionEffect = false)
    {
        if (mountingBtn_)
            mountingBtn_.SetActive(false);

        if (enchantBtn_)
            enchantBtn_.SetActive(false);

        if (promotionBtn_)
            promotionBtn_.SetActive(false);

        if (craftBtn_)
            craftBtn_.SetActive(false);

        TypeEQUIPTYPE.EQUIP_TYPE equipType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(info1.uniqueID, FieldEquipment.FIELD.TYPE);

        switch (equipType)
        {
            case (TypeEQUIPTYPE.EQUIP_TYPE)TypeEQUIPTYPE.EQUIP_TYPE.MAIN:
                if (showIcon1)
                {
                    // The ref overload stores the created component back into mainSlot_ or
                    // equipSlot_, so later openings reuse it.
                    CreateMainEquipSlot( ref mainSlot_, ref equipSlot_, slotPosition_, info1, optionTypes_, currentOptionValues_);

					slotPosition_.gameObject.SetActive( true );
                }
                else
                {
                    RefreshEquipItemEnchantInfo(info1, optionTypes_, currentOptionValues_);
                    RefreshEquipItemEnchantInfo(info2, optionTypes_, currentOptionValues2_);

                    if (slotPosition_)
                        slotPosition_.gameObject.SetActive(false);
				}

				{
					// Second item, handled the same way but with its own slot pair and value grid.
					if (showIcon2)
					{
						CreateMainEquipSlot( ref mainSlot2_, ref equipSlot2_, slotPosition2_, info2, optionTypes_, currentOptionValues2_);

						if (slotPosition2_)
							slotPosition2_.gameObject.SetActive(true);
					}
					else
					{
						RefreshEquipItemEnchantInfo(info1, optionTypes_, currentOptionValues_);
						RefreshEquipItemEnchantInfo(info2, optionTypes_, currentOptionValues2_);

						if (slotPosition2_)
							slotPosition2_.gameObject.SetActive(false);
					}
				}
                break;
            case (TypeEQUIPTYPE.EQUIP_TYPE)TypeEQUIPTYPE.EQUIP_TYPE.EQUIP:
                if (showIcon1)
                {
                    CreateEquipSlot(ref mainSlot_, ref equipSlot_, slotPosition_, info1, optionTypes_, currentOptionValues_);

					slotPosition_.gameObject.SetActive( true );
                }
                else
                {
                    RefreshEquipItemEnchantInfo(info1, optionTypes_, currentOptionValues_);
                    RefreshEquipItemEnchantInfo(info2, optionTypes_, currentOptionValues2_);
                }

				{
					if (showIcon2)
					{
						CreateEquipSlot( ref mainSlot2_, ref equipSlot2_, slotPosition2_, info2, optionTypes_, currentOptionValues2_);

						if (slotPosition2_)
							slotPosition2_.gameObject.SetActive(true);
					}
					else
					{
						RefreshEquipItemEnchantInfo(info1, optionTypes_, currentOptionValues_);
						RefreshEquipItemEnchantInfo(info2, optionTypes_, currentOptionValues2_);
					}
				}
                break;

            default: break;
        }

        // Each arrow is hidden first and then shown only if the option row at its index is active.
        // For example, with rows 0 and 2 active, arrows 0 and 2 show and arrow 1 stays hidden.
        if(arrowGrid_ != null)
        {
            List<Transform> listArrowGrid = arrowGrid_.GetChildList();
            List<Transform> listOptionGrid = optionTypes_.GetChildList();

            for (int i = 0; i < listArrowGrid.Count; i++)
            {
                listArrowGrid[i].gameObject.SetActive(false);

                if (listOptionGrid[i].gameObject.activeSelf)
                    listArrowGrid[i].gameObject.SetActive(true);
            }
        }

        base.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets loading, destroys earlier instances, shows the enchant overlay and starts loading the
    /// first two effects. It then schedules DelayEffect after delayTime seconds, so the touch block
    /// lifts about delayTime + 1 seconds after the call.
    /// </summary>
    public void EnchantEffect()
    {
        loading = true;

        foreach (GameObject obj in listLoadGameObject)
            DestroyImmediate(obj);

        LobbyPage.Instance.ldrController.SetVisible(true, LDRController.LDRType.EquipmentEnchant);

        {
            if (!string.IsNullOrEmpty(_effectUIName))
            {
                StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(_effectAssetBundleName, _effectUIName,
                                                                    LoadPromotionEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
            }

            if(!string.IsNullOrEmpty(_effectUIName2))
            {
                StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(_effectAssetBundleName2, _effectUIName2,
                                                                    LoadPromotionEffect2, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
            }

            // The timer starts now and does not wait for the loads started above.
            Invoke("DelayEffect", delayTime);
        }
    }

    /// <summary>
    /// Second wave: loads effects 3 and 4 from _effectAssetBundleName with the layer-setting
    /// callback, then ends the sequence one second later.
    /// </summary>
    public void DelayEffect()
    {
        {
            if (!string.IsNullOrEmpty(_effectUIName3))
            {
                StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(_effectAssetBundleName, _effectUIName3,
                                                                    LoadSetLayerEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
            }

            if (!string.IsNullOrEmpty(_effectUIName4))
            {
                StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(_effectAssetBundleName, _effectUIName4,
                                                                    LoadSetLayerEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
            }

            Invoke("EffectDelayClick", 1);
        }
    }

    /// <summary>
    /// Lets OnConfirm close the popup again and lifts the touch block.
    /// </summary>
    public void EffectDelayClick()
    {
        loading = false;
        Main.Instance.SetTouchBlock(false);
    }


    /// <summary>
    /// Asset bundle load callback: parents the instance under effectTrans, resets its local
    /// position and scale, and records it for later destruction.
    /// </summary>
    bool LoadPromotionEffect(UnityEngine.Object obj, string abName)
    {
        GameObject go = obj as GameObject;
        go.transform.parent = effectTrans.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        listLoadGameObject.Add(go);

        return true;
    }

    /// <summary>
    /// Like LoadPromotionEffect but under effectTrans2, keeping the prefab's own scale.
    /// </summary>
    bool LoadPromotionEffect2(UnityEngine.Object obj, string abName)
    {
        GameObject go = obj as GameObject;
        go.transform.parent = effectTrans2.transform;
        go.transform.localPosition = Vector3.zero;

        listLoadGameObject.Add(go);

        return true;
    }

    /// <summary>
    /// Moves the instance and each descendant to the UI_Tutorial layer before parenting it under
    /// effectTrans2. GetComponentsInChildren also returns the root's own Transform, so the loop
    /// sets the root again.
    /// </summary>
    bool LoadSetLayerEffect(UnityEngine.Object obj, string abName)
    {
        GameObject go = obj as GameObject;
        go.layer = LayerMask.NameToLayer(("UI_Tutorial"));

        Transform[] tr = go.GetComponentsInChildren<Transform>();
        foreach (Transform tran in tr)
            tran.gameObject.layer = LayerMask.NameToLayer(("UI_Tutorial"));

        go = obj as GameObject;
        go.transform.parent = effectTrans2.transform;
        go.transform.localPosition = Vector3.zero;

        listLoadGameObject.Add(go);

        return true;
    }

    /// <summary>
    /// Any other type value leaves both buttons unchanged.
    /// </summary>
    public void SetEquipPopupType(EquipPopup.EquipPopupType type)
	{
		switch (type)
		{
		case EquipPopup.EquipPopupType.Mounting:
			if (mountingBtn_)
				mountingBtn_.SetActive(true);
			if (disMountingBtn_)
				disMountingBtn_.SetActive(false);
			break;

		case EquipPopup.EquipPopupType.DisMounting:
			if (mountingBtn_)
				mountingBtn_.SetActive(false);
			if (disMountingBtn_)
				disMountingBtn_.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Hides the mount button unless the popup hero and the next hero both resolve to server stats
	/// and the item is found. The button then follows CheckEquipableMainItem for the popup hero's
	/// unit and the item's table id. From the no-hero overloads both keys are 0.
	/// </summary>
	private void CheckMountingItem( ItemDataManager.ItemInfo itemInfo, long nextMountingHeroUniqueKey = 0 )
	{
		long heroItemUniqueKey = itemInfo.uniqueKey;
		bool isCheckMounting = false;

		ServerStat stat = AcquiredUnitList.Instance.GetHeroServerStat( _heroUniqueKey );

		if( stat == null )
			isCheckMounting = false;

		else
		{
			// 이전에 장착된 캐릭터 없는 경우에 대한 예외처리
			ServerStat nextStat = AcquiredUnitList.Instance.GetHeroServerStat( nextMountingHeroUniqueKey );

			if( nextStat != null )
			{
				ItemDataManager.ItemInfo itemData = ItemDataManager.Instance.GetItemInfo( heroItemUniqueKey );

				if( itemData != null )
					isCheckMounting = ClientGameDefine.CheckEquipableMainItem( stat.uniqueID, itemData.uniqueID );
			}
		}

        if (mountingBtn_ != null)
            mountingBtn_.SetActive( isCheckMounting );
    }

    /// <summary>
    /// Visibility follows CheckEnchantItem for this item and the popup's hero key.
    /// </summary>
    private void CheckEnchantItem(ItemDataManager.ItemInfo itemInfo)
    {
        bool isCheckEnchant = ClientGameDefine.CheckEnchantItem(itemInfo, _heroUniqueKey);
        
        if (enchantBtn_ != null)
            enchantBtn_.SetActive(isCheckEnchant);
    }

	private void CheckPromotionItem(ItemDataManager.ItemInfo itemInfo)
	{
		if( promotionBtn_ == null )
			return;

		bool result = ClientGameDefine.CheckPromotionItem( itemInfo, _heroUniqueKey );

        if (promotionBtn_ != null)
            promotionBtn_.SetActive(result);
    }

	/// <summary>
	/// With a hero key the check needs both the hero's stat and the item's record. With key 0 the
	/// record is copied into a fresh ItemInfo through the ref lookup. In both branches
	/// IsEnableCraftItem decides from exp, level, grade and limit level.
	/// </summary>
	private void CheckCraftItem(ItemDataManager.ItemInfo itemInfo)
	{
		long heroItemUniqueKey = itemInfo.uniqueKey;
		bool result = false;

		if( _heroUniqueKey != 0 )
		{
			ServerStat stat = AcquiredUnitList.Instance.GetHeroServerStat( _heroUniqueKey );

			ItemDataManager.ItemInfo itemData = ItemDataManager.Instance.GetItemInfo( heroItemUniqueKey );

			if( stat != null && itemData != null )
				result = ClientGameDefine.IsEnableCraftItem( itemData.exp, itemData.level, itemData.GetGrade(), ( int )itemData.limitLevel );
		}
		else
		{
			// Allocated because GetItemInfo fills it by ref.
			ItemDataManager.ItemInfo itemData = new ItemDataManager.ItemInfo();
			ItemDataManager.Instance.GetItemInfo( heroItemUniqueKey, ref itemData );
			
			if( itemData != null )
				result = ClientGameDefine.IsEnableCraftItem( itemData.exp, itemData.level, itemData.GetGrade(), ( int )itemData.limitLevel );
		}

		if( craftBtn_ != null )
			craftBtn_.SetActive( result );
	}

    /// <summary>
    /// Builds or reuses the first main slot under slotPosition_, hides the regular slot, shows the
    /// item and refreshes the options from the slot's info_.
    /// </summary>
    private void CreateMainEquipSlot(ItemDataManager.ItemInfo itemInfo, UIGrid typeGrid, UIGrid oPtionGrid)
	{
		if( mainSlot_ == null )
		{
            GameObject newObj = ClientGameDefine.CreateDynamicObject(mainSlotPrefab_, slotPosition_, SafeInstantiater.InstantiateType.None);
            mainSlot_ = newObj.GetComponent<MainEquipmentSlot>();
		}

		if( equipSlot_ )
            equipSlot_.gameObject.SetActive(false);

		mainSlot_.Display(itemInfo, false);

		mainSlot_.gameObject.SetActive (true);

		RefreshEquipItemEnchantInfo(mainSlot_.info_, typeGrid, oPtionGrid);
    }

    /// <summary>
    /// Same steps for any slot pair and parent; ref lets the component created here be stored in
    /// the caller's field.
    /// </summary>
    private void CreateMainEquipSlot( ref MainEquipmentSlot mainSlot, ref EquipmentSlot equipSlot, Transform slotPos, ItemDataManager.ItemInfo itemInfo, UIGrid typeGrid, UIGrid oPtionGrid)
	{
		if( mainSlot == null )
		{
			GameObject newObj = ClientGameDefine.CreateDynamicObject(mainSlotPrefab_, slotPos, SafeInstantiater.InstantiateType.None);
			mainSlot = newObj.GetComponent<MainEquipmentSlot>();
		}

		if( equipSlot )
			equipSlot.gameObject.SetActive(false);

		mainSlot.Display(itemInfo, false);

		mainSlot.gameObject.SetActive (true);

		RefreshEquipItemEnchantInfo(mainSlot.info_, typeGrid, oPtionGrid);
	}

	/// <summary>
	/// Regular-equipment counterpart of CreateMainEquipSlot for the first slot pair.
	/// </summary>
	private void CreateEquipSlot(ItemDataManager.ItemInfo itemInfo, UIGrid typeGrid, UIGrid oPtionGrid)
	{
		if( equipSlot_ == null )
		{
			GameObject newObj = ClientGameDefine.CreateDynamicObject(equipSlotPrefab_, slotPosition_, SafeInstantiater.InstantiateType.None);
			equipSlot_ = newObj.GetComponent<EquipmentSlot>();
		}

		if( mainSlot_ )
			mainSlot_.gameObject.SetActive(false);

		equipSlot_.Display(itemInfo, false);

		equipSlot_.gameObject.SetActive (true);

		RefreshEquipItemEnchantInfo(equipSlot_.info_, typeGrid, oPtionGrid);
	}

	/// <summary>
	/// Regular-equipment counterpart of the ref CreateMainEquipSlot.
	/// </summary>
	private void CreateEquipSlot(ref MainEquipmentSlot mainSlot, ref EquipmentSlot equipSlot, Transform slotPos, ItemDataManager.ItemInfo itemInfo, UIGrid typeGrid, UIGrid oPtionGrid)
	{
		if( equipSlot == null )
		{
			GameObject newObj = ClientGameDefine.CreateDynamicObject(equipSlotPrefab_, slotPos, SafeInstantiater.InstantiateType.None);
			equipSlot = newObj.GetComponent<EquipmentSlot>();
		}

		if( mainSlot )
			mainSlot.gameObject.SetActive(false);

		equipSlot.Display(itemInfo, false);

		equipSlot.gameObject.SetActive (true);

		RefreshEquipItemEnchantInfo(equipSlot.info_, typeGrid, oPtionGrid);
	}

	/// <summary>
	/// Fills the grids through GetItemOption and, only when it reports success, writes the item's
	/// table name and description into the default labels. Returns early when optionTypes_ is
	/// missing, whatever typeGrid is.
	/// </summary>
	private void RefreshEquipItemEnchantInfo(ItemDataManager.ItemInfo itemInfo, UIGrid typeGrid, UIGrid oPtionGrid)
    {
        if (optionTypes_ == null)
            return;

        bool result = ClientGameDefine.GetItemOption(itemInfo, typeGrid, oPtionGrid);

        if (result)
        {
            if (defaultItemName_)
                defaultItemName_.text = ClientTableDataBaseDefine.Equipment.GetStringColumn(itemInfo.uniqueID, FieldEquipment.FIELD.NAME, true);

            if (defaultItemDesc_)
                defaultItemDesc_.text = ClientTableDataBaseDefine.Equipment.GetStringColumn(itemInfo.uniqueID, FieldEquipment.FIELD.MENT, true);
        }
    }

    /// <summary>
    /// For each active name label in this popup, searches the other popup's active name labels for
    /// the same text. On a match, this popup's value label at the same index gets CompareItemStat
    /// of the two value texts. Null reuses the popup from an earlier call, so the first call needs
    /// one.
    /// </summary>
    public void CompareOptionValues(EquipPopup orther = null)
    {
        if (orther != null)
        {
            compareOrther_ = orther;
        }

        List<Transform> this_current_list = optionTypes_.GetChildList();

        List<Transform> this_current_values_list = currentOptionValues_.GetChildList();

        List<Transform> other_current_list = compareOrther_.optionTypes_.GetChildList();

        List<Transform> other_current_values_list = compareOrther_.currentOptionValues_.GetChildList();

        UILabel this_label = null;
        UILabel other_label = null;

        for (int i = 0; i < this_current_list.Count; i++)
        {
            if (this_current_list[i].gameObject.activeSelf.Equals(false))
                continue;

            this_label = this_current_list[i].gameObject.GetComponent<UILabel>();

            if (this_label == null)
                continue;

            for (int k = 0; k < other_current_list.Count; k++)
            {
                if (other_current_list[k].gameObject.activeSelf.Equals(false))
                    continue;

                other_label = other_current_list[k].gameObject.GetComponent<UILabel>();

                if (other_label == null)
                    continue;
            
                if (this_label.text != other_label.text)
                    continue;
                   
                this_label = this_current_values_list[i].gameObject.GetComponent<UILabel>();
                other_label = other_current_values_list[k].gameObject.GetComponent<UILabel>();
         
                this_label.text = ClientGameDefine.CompareItemStat(this_label.text, other_label.text);
            }
        }
    }

	/// <summary>
	/// Button handlers forward to the owning page set by the hero overload.
	/// </summary>
	public void OnClickMounting( GameObject obj )
	{
		info_.MountingItem();
    }

	public void OnClickDisMounting( GameObject obj )
	{
		info_.DisMountingItem();
    }

	public void OnConfirm()
	{
        // Clicks are ignored while an enchant effect plays.
        if (loading)
            return;

        base.gameObject.SetActive(false);

        LobbyPage.Instance.ldrController.SetVisible(false);

        // Deactivating above has already run OnDisable, which calls and clears confirmCall_, so
        // this branch runs only if the object was already inactive.
        if (confirmCall_ != null)
        {
            confirmCall_();
            confirmCall_ = null;
        }
	}
}
