/*
 * Lets the player pick main and regular equipment to sell, shows the picked items in fixed slots,
 * and keeps a running total of their sell price. Each of the two EquipManagerPageHandler lists
 * calls back into RegisterMainItem or RegisterEquipItem when an item is toggled. The item is then
 * copied into a slot claimed from a single row of empty placeholders, and each placeholder index
 * pairs with both the main slot and the regular slot at that index. CalcSellCost re-sums the total
 * after every change. The sell button goes through ItemSalePopup and then a sell request, whose
 * callback clears every slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static ClientTableDataBaseDefine;

// 장비판매
public class EquipSalePage : RevertiblePage
{
    /// <summary>
    /// Shows the blurred background texture passed in by OnOpenPage or OnOpenPageWithItem.
    /// </summary>
    public UITexture                blurTexture_ = null;
    public EquipManagerPageHandler  equipHandler_ = null;
    public EquipManagerPageHandler  mainHandler_ = null;

    public UIGrid                   equipGrids_ = null;
    public UIGrid                   mainGrids_ = null;
    public UIGrid                   emptyGrids_ = null;
    public GameObject               equipPrefab_ = null;
    public GameObject               mainPrefab_ = null;

    public UILabel                  sellcost_ = null;
    public UIToggle                 mainEquipToggleBtn_ = null;
    public UIToggle                 equipToggleBtn_ = null;
    public ItemSalePopup            _ItemSalePopup = null;

    /// <summary>
    /// Placeholder children of emptyGrids_; an active placeholder at index i means index i is free
    /// in both slot lists.
    /// </summary>
    List<Transform>                 emptySlots_ = null;
    List<Transform>                 equipSlots_ = null;
    List<Transform>                 mainSlots_ = null;

    public UIButton _buttonSale = null;

    /// <summary>
    /// Cached by CalcSellCost so that OnClickSellButton can pass the same figure to the sale popup.
    /// </summary>
    int _totalCost = 0;
    public void OpenPage(GameObject GetPrevPage)
    {
        // With a previous page, it hides that page, shows this one and stores it as prevPage so
        // the page can be reverted to it; without one, only OnClickOpenPage runs.
        if (GetPrevPage != null)
        {
            NGUITools.SetActive(GetPrevPage, false);
            NGUITools.SetActive(gameObject, true);
            GetComponent<RevertiblePage>().prevPage = GetPrevPage;
        }
        OnClickOpenPage();
    }

    protected override void OnEnable()
    {
        // Unregistering both handlers and clearing the slots on every enable means a reopened page
        // starts with nothing picked.
        base.OnEnable();

        if (equipHandler_)
        {
            equipHandler_.UnRegisterAll();
        }

        if (mainHandler_)
        {
            mainHandler_.UnRegisterAll();
        }

        ClearAllSlot();
    }

    void Start()
    {
        // Hooks the handlers' selection callbacks to this page before the slots are built.
        equipHandler_.SetCallFunc(RegisterEquipItem);
        mainHandler_.SetCallFunc(RegisterMainItem);
        CreateSellSlot();
    }

    public override void OnOpenPage(Texture blurTexture)
    {
        blurTexture_.mainTexture = blurTexture;
        gameObject.SetActive(true);

        // Turning the main equipment tab on selects that tab whenever the page opens.
        mainEquipToggleBtn_.Set(true);
    }

    public void OnOpenPageWithItem(Texture blurTexture, long uniqueKey)
    {
        blurTexture_.mainTexture = blurTexture;
        gameObject.SetActive(true);
        // Start has not run yet when the object was only just activated, so the slots are built
        // here before index 0 is used; the call does nothing if they already exist.
        CreateSellSlot();
        ItemDataManager.ItemInfo info = new ItemDataManager.ItemInfo();
        ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(uniqueKey, ref info);
        if (info.type == TypeEQUIPTYPE.EQUIP_TYPE.EQUIP)
        {
            if (equipHandler_ == null)
                return;

            equipHandler_.UnRegisterAll();
            // Only this item stays registered in the handler, and it is shown in slot 0 with
            // placeholder 0 hidden.
            equipHandler_.RegisterSlot(uniqueKey, "EquipmentSlot", -1, true);
            EquipmentSlot slot = equipSlots_[0].gameObject.GetComponent<EquipmentSlot>();
            slot.Display(info, false);
            slot.gameObject.SetActive(true);
            CalcSellCost();
            equipToggleBtn_.Set(true);
            emptySlots_[0].gameObject.SetActive(false);
        }
        else if (info.type == TypeEQUIPTYPE.EQUIP_TYPE.MAIN_EQUIP)
        {
            if (mainHandler_ == null)
                return;

            mainHandler_.UnRegisterAll();
            mainHandler_.RegisterSlot(uniqueKey, "MainEquipmentSlot", -1, true);
            MainEquipmentSlot slot = mainSlots_[0].gameObject.GetComponent<MainEquipmentSlot>();
            slot.Display(info, false);
            slot.gameObject.SetActive(true);
            CalcSellCost();
            mainEquipToggleBtn_.Set(true);
            emptySlots_[0].gameObject.SetActive(false);
        }
    }

    public void CreateSellSlot()
    {
        // Runs once; after the first call emptySlots_ is set and later calls return at once.
        if (emptySlots_ != null)
            return;

        // 빈 슬롯 생성
        int i = 0;       
        // Builds 15 main slots and 15 regular slots, which matches the 15-index limit used in
        // GetEmptySlotIndex.
        for (i = 0; i < 15; ++i)
        {
            GameObject slot = ClientGameDefine.CreateDynamicObject(mainPrefab_, mainGrids_.transform, SafeInstantiater.InstantiateType.None);
            AddClickEvent(slot, "MainEquipmentSlot", "OnClickRegisteredMainSlot");
            slot.SetActive(true);
            slot = ClientGameDefine.CreateDynamicObject(equipPrefab_, equipGrids_.transform, SafeInstantiater.InstantiateType.None);
            AddClickEvent(slot, "EquipmentSlot", "OnClickRegisteredEquipSlot");
            slot.SetActive(true);
        }
        // The grids are repositioned and their icons rescaled only after all children exist, so
        // the layout is computed once over the full set.
        mainGrids_.Reposition();
        equipGrids_.Reposition();

        if (mainGrids_)
        {
            var iconScale = mainGrids_.gameObject.GetComponent<IconScaleModifier>();
            iconScale.UpdateScale();
        }
        
        if (equipGrids_)
        {
            var iconScale = equipGrids_.gameObject.GetComponent<IconScaleModifier>();
            iconScale.UpdateScale();
        }

        equipSlots_ = equipGrids_.GetChildList();
        mainSlots_ = mainGrids_.GetChildList();

        // 생성한 슬롯 숨기기
        for (i = 0; i < mainSlots_.Count; ++i)
        {
            mainSlots_[i].gameObject.SetActive(false);            
            equipSlots_[i].gameObject.SetActive(false);
        }

        if (emptySlots_ == null)
        {
            // The placeholders are read from emptyGrids_ as they already are; they are not created
            // here.
            emptySlots_ = emptyGrids_.GetChildList();
            equipSlots_ = equipGrids_.GetChildList();
            mainSlots_ = mainGrids_.GetChildList();
        }
    }

    public void AddClickEvent(GameObject obj, string className, string callFunc)
    {
        // The EventDelegate calls the named method on this page by name, with the slot's own
        // GameObject as its one argument, so the click handler learns which slot was pressed.
        InventoryItemSlot com = obj.GetComponent(className) as InventoryItemSlot;
        EventDelegate ed = new EventDelegate(this, callFunc);
        ed.parameters[0] = ClientUtilityDefine.MakeParameter(obj, typeof(GameObject));
        EventDelegate.Add(com.itemButton.onClick, ed);
    }

    public void OnClickRegisteredMainSlot(GameObject obj)
    {
        // Finds the first active main slot holding the same uniqueKey, hides it, frees its
        // placeholder, unregisters the item and re-sums the cost; later matches are left alone.
        MainEquipmentSlot targetSlot = obj.GetComponent<MainEquipmentSlot>();
        for (int i = 0; i < mainSlots_.Count; i++)
        {
            MainEquipmentSlot slot = mainSlots_[i].gameObject.GetComponent<MainEquipmentSlot>();
            if (mainSlots_[i].gameObject.activeSelf && slot.info_.uniqueKey == targetSlot.info_.uniqueKey)
            {
                mainSlots_[i].gameObject.SetActive(false);
                emptySlots_[i].gameObject.SetActive(true);
                mainHandler_.UnRegisterSlot(targetSlot.info_.uniqueKey, "MainEquipmentSlot");
                CalcSellCost();
                return;
            }
        }
    }

    public void OnClickRegisteredEquipSlot(GameObject obj)
    {
        EquipmentSlot targetSlot = obj.GetComponent<EquipmentSlot>();
        for (int i = 0; i < equipSlots_.Count; i++)
        {
            // Uses the same steps as the main-slot click, applied to the regular slot list and
            // equipHandler_.
            EquipmentSlot slot = equipSlots_[i].gameObject.GetComponent<EquipmentSlot>();
            if (equipSlots_[i].gameObject.activeSelf && slot.info_.uniqueKey == targetSlot.info_.uniqueKey)
            {
                equipSlots_[i].gameObject.SetActive(false);
                emptySlots_[i].gameObject.SetActive(true);
                equipHandler_.UnRegisterSlot(targetSlot.info_.uniqueKey, "EquipmentSlot");
                CalcSellCost();
                return;
            }
        }
    }

    public void RegisterMainItem(GameObject obj, GameObject handlerObj, bool enabel)
    {
        MainEquipmentSlot slot = obj.GetComponent<MainEquipmentSlot>();

        if (handlerObj == null)
            return;

        EquipManagerPageHandler handler = handlerObj.GetComponent<EquipManagerPageHandler>();

        if (handler == null)
            return;
               
        // When enabel is true the item is added: a free index is claimed, the item is registered
        // and its info is copied into the main slot at that index. When it is false the item is
        // unregistered and every slot that holds it is freed.
        if (enabel)
        {
            // Placing the item needs a free index, so a full row shows a notice and stops before
            // the item is registered.
            int emptyIndex = GetEmptySlotIndex();
            if (emptyIndex == -1)
            {
                    ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_NotSelectItem"));
                return;
            }            
            // Assigning a MainEquipmentSlot to an EquipmentSlot variable compiles only because
            // MainEquipmentSlot derives from EquipmentSlot.
            EquipmentSlot newSlot = mainSlots_[emptyIndex].gameObject.GetComponent<MainEquipmentSlot>();
            handler.RegisterSlot(slot.info_.uniqueKey, "MainEquipmentSlot", -1, false);
            DoPush(slot, newSlot);
        }
        else
        {
            handler.UnRegisterSlot(slot.info_.uniqueKey, "MainEquipmentSlot");
            GetRegisteredSlotIndex(slot, mainSlots_, "MainEquipmentSlot"); // 선택 갯수 줄여주는 함수.
        }
        CalcSellCost();
    }

    // TYPE Equip
    public void RegisterEquipItem(GameObject obj, GameObject handlerObj, bool enabel)
    {
        EquipmentSlot slot = obj.GetComponent<EquipmentSlot>();

        if (slot == null)
            return;

        // An item whose uniqueID is missing from the Equipment table is ignored before any slot or
        // handler is touched.
        if (!ClientTableDataBaseDefine.Equipment.Check(slot.info_.uniqueID))
            return;

        if (handlerObj == null)
            return;

        EquipManagerPageHandler handler = handlerObj.GetComponent<EquipManagerPageHandler>();

        if (handler == null)
            return;

        if (enabel)
        {
            int emptyIndex = GetEmptySlotIndex();
            if (emptyIndex == -1)
            {
                ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_NotSelectItem"));
                return;
            }
            EquipmentSlot newSlot = equipSlots_[emptyIndex].gameObject.GetComponent<EquipmentSlot>();
            handler.RegisterSlot(slot.info_.uniqueKey, "EquipmentSlot", -1, false);
            DoPush(slot, newSlot);
        }
        else
        {
            handler.UnRegisterSlot(slot.info_.uniqueKey, "EquipmentSlot");
            GetRegisteredSlotIndex(slot, equipSlots_, "EquipmentSlot");
        }
        CalcSellCost();
    }

    void CalcSellCost()
    {
        // Starts from zero and adds SellPrice for every active slot, regular and main, that has an
        // Equipment table row. For example, prices 1200 and 300 give 1500, which the "{0:n0}"
        // format shows with group separators and no decimals.
        _totalCost = 0;
        EquipmentSlot slot = null;

        for (int i = 0; i < equipSlots_.Count; i++)
        {
            if (equipSlots_[i].gameObject.activeSelf == false)
                continue;

            slot = equipSlots_[i].gameObject.GetComponent<EquipmentSlot>();
            if (slot == null)
                continue;

            if (!ClientTableDataBaseDefine.Equipment.Check(slot.info_.uniqueID))
                continue;

            _totalCost += ClientTableDataBaseDefine.Equipment.GetintColumn(slot.info_.uniqueID, FieldEquipment.FIELD.SellPrice);
        }

        MainEquipmentSlot mainSlot = null;
        for (int i = 0; i < mainSlots_.Count; i++)
        {
            if (mainSlots_[i].gameObject.activeSelf == false)
                continue;

            mainSlot = mainSlots_[i].gameObject.GetComponent<MainEquipmentSlot>();
            
            if (mainSlot == null)
                continue;

            if (!ClientTableDataBaseDefine.Equipment.Check(mainSlot.info_.uniqueID))
                continue;

            _totalCost += ClientTableDataBaseDefine.Equipment.GetintColumn(mainSlot.info_.uniqueID, FieldEquipment.FIELD.SellPrice);
        }
        sellcost_.text = string.Format("{0:n0}", _totalCost);

        if (_buttonSale)
        {
            // The sell button is usable only when the picked items add up to more than zero.
            _buttonSale.isEnabled = _totalCost > 0;
        }
    }

    void DoPush(InventoryItemSlot src, InventoryItemSlot dest)
    {
        // Only the slot being filled changes; it is shown and takes the source's info, and the
        // source slot's own display is left as it was.
        dest.gameObject.SetActive(true);
        dest.Display(src.info_, false);
    }

    void DoPop(InventoryItemSlot src, InventoryItemSlot dest)
    {
        dest.gameObject.SetActive(true);
        dest.Display(src.info_, false);
    }

    int GetEmptySlotIndex()
    {
        // Returns the first index whose placeholder is still active and hides that placeholder, so
        // the call also claims the index. For example, if placeholders 0 and 1 are hidden and 2 is
        // active, it returns 2. It returns -1 when no active placeholder is found or the index is
        // past 14.
        for (int i = 0; i < emptySlots_.Count; i++)
        {
            if (emptySlots_[i].gameObject.activeSelf == false)
                continue;

            // 빈 슬롯이 남아 있지 않음
            if (i > 14)
                return -1;

            emptySlots_[i].gameObject.SetActive(false);
            return i;
        }
        return -1;
    }

    /// <summary>
    /// Hides every shown slot whose uniqueKey matches the source and re-shows the paired empty
    /// placeholder. Despite the name it returns nothing; a duplicate registration would free
    /// several indices.
    /// </summary>
    void GetRegisteredSlotIndex(InventoryItemSlot src, List<Transform> slotList, string className)
    {
        for (int i = 0; i < slotList.Count; i++)
        {
            InventoryItemSlot slot = slotList[i].gameObject.GetComponent(className) as InventoryItemSlot;

            // Matches are found by uniqueKey only among active slots, so hidden slots that still
            // hold old info are never matched.
            if (slotList[i].gameObject.activeSelf && slot.info_.uniqueKey == src.info_.uniqueKey)
            {
                slotList[i].gameObject.SetActive(false);
                emptySlots_[i].gameObject.SetActive(true);
            }
        }
    }

    public void OnClickSellButton()
    {
        // Keys are gathered from active slots with a nonzero uniqueKey, main slots first and then
        // regular ones; the method does nothing when the list is empty.
        List<long> lstSelectItemUniqueKeys = new List<long>();

        // 등록되어있는 메인 장비 UniqueKey를 넣어 줌.
        for (int i = 0; i < mainSlots_.Count; ++i)
        {
            MainEquipmentSlot slot = mainSlots_[i].gameObject.GetComponent<MainEquipmentSlot>();
            if (slot.uniqueKey != 0 && slot.gameObject.activeSelf)
                lstSelectItemUniqueKeys.Add(slot.uniqueKey);
        }

        // 등록되어 있는 일반 장비 UniqueKey를 넣어 줌.
        for (int i = 0; i < equipSlots_.Count; ++i)
        {
            EquipmentSlot slot = equipSlots_[i].gameObject.GetComponent<EquipmentSlot>();
            if (slot.uniqueKey != 0 && slot.gameObject.activeSelf)
                lstSelectItemUniqueKeys.Add(slot.uniqueKey);
        }

        if (lstSelectItemUniqueKeys.Count == 0)
            return;

        if (_ItemSalePopup)
        {
            // The popup gets the keys, the last computed total and ItemSalePopupEnd as its
            // completion callback.
            _ItemSalePopup.SetInfo(lstSelectItemUniqueKeys, _totalCost, ItemSalePopupEnd);
        }
    }
    public void ItemSalePopupEnd(ref List<long> lstItemUniqueKeys)
    {
        // The wait display goes up before the sell request, and ItemSellCallFunc is passed as the
        // request's callback.
        ISingletonDontDestroy<Main>.Instance.ShowWait();
        ISingletonDontDestroy<ItemDataManager>.Instance.SendItemSellReq(ref lstItemUniqueKeys, ItemSellCallFunc);
    }

    public void ItemSellCallFunc()
    {
        // After a sale both handlers are emptied and only the handler whose GameObject is active
        // is re-sorted; then every slot is cleared and a success notice is shown.
        equipHandler_.UnRegisterAll();
        mainHandler_.UnRegisterAll();

        if (equipHandler_.gameObject.activeSelf)
            equipHandler_.DoSortingWithCurrentSetting();
        else
            mainHandler_.DoSortingWithCurrentSetting();

        ClearAllSlot();
        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Sell_Success"));
    }

    void ClearAllSlot()
    {
        // The list null checks let this run from OnEnable before CreateSellSlot has built the
        // slots.
        sellcost_.text = "0";
        EquipmentSlot slot = null;
        if (equipSlots_ != null)
        {
            for (int i = 0; i < equipSlots_.Count; i++)
            {
                slot = equipSlots_[i].gameObject.GetComponent<EquipmentSlot>();
                if (slot == null)
                    continue;

                // Each slot is reset, hidden, and its placeholder at the same index is shown
                // again, so every index becomes free for the next pick.
                slot.Initialize();
                slot.Display(false);
                equipSlots_[i].gameObject.SetActive(false);
                emptySlots_[i].gameObject.SetActive(true);
            }
        }
        MainEquipmentSlot mainSlot = null;
        if (mainSlots_ != null)
        {
            for (int i = 0; i < mainSlots_.Count; i++)
            {
                mainSlot = mainSlots_[i].gameObject.GetComponent<MainEquipmentSlot>();
                if (mainSlot == null)
                    continue;

                mainSlot.Initialize();
                mainSlot.Display(false);
                mainSlots_[i].gameObject.SetActive(false);
                emptySlots_[i].gameObject.SetActive(true);
            }
        }
        
        sellcost_.text = "0";
        // With every slot cleared the total is zero, so the sell button is turned off to match.
        _buttonSale.isEnabled = false;
    }
}
