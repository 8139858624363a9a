/*
 * Runs the hero sale screen. Heroes picked in the scrolling list (handler_) go into a fixed row of
 * 15 sale slots, each paired by index with a placeholder in emptyGrids_, and the gold and crystal
 * totals are recalculated after every change. The unique keys of the picked heroes are kept in
 * materialHeros, and after every removal that list is laid out again into the row. ClickSaleButton
 * passes the list and totals to a confirm popup. The confirm callback either sends the sale to the
 * server or, in client-only mode, removes the heroes and credits the resources locally, then
 * resets the screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// @@@ 찾기: 히어로 판매 화면
public class HeroSalePage : RevertiblePage
{
    ServerStat stat;
    public UITexture blurTexture_;
    public HeroScrollHandler handler_;

    public UIGrid heroGrids_;
    public UIGrid emptyGrids_;
    public GameObject heroPrefab_;

    public UILabel sellcost_;
    public UILabel sellcrystal_;

    // Pool list
    List<Transform> emptySlots_;
    List<Transform> heroSelectSlots_;

    int getGold_;
    int getCrystal_;

    List<long> materialHeros = new List<long>();

    /// <summary>
    /// Set by OnClickHeroSlot and read later by SelectHeroCheck and OnClickHeroSlotOk, so the
    /// deferred warning-dialog callback can reach the clicked hero.
    /// </summary>
    HeroSlot _selectHeroSlot;

    public HeroSalePopup heroSalePopup;
    public UIButton buttonSale;

    // @@@ 찾기: 히어로 판매 정렬 기능 <Attatched at HeroSalePage component
    /// <summary>
    /// 히어로 판매 정렬 기능
    /// </summary>
    public HeroListSort sortButton;


    /// <summary>
    /// A full refresh also drops the current sale selection and restores the list's sort.
    /// </summary>
    public override void RefreshAll()
    {
        base.RefreshAll();
        OnClickCancel();
    }

    /// <summary>
    /// When a previous page is given, it is hidden and recorded as prevPage so that reverting can
    /// return to it; OnClickOpenPage runs in either case.
    /// </summary>
    public void OpenPage(GameObject GetPrevPage)
    {
        if (GetPrevPage != null)
        {
            NGUITools.SetActive(GetPrevPage, false);
            NGUITools.SetActive(gameObject, true);
            GetComponent<RevertiblePage>().prevPage = GetPrevPage;
        }
        OnClickOpenPage();
    }

    /// <summary>
    /// Awake runs before OnEnable, so the sale and placeholder slot lists exist before Init's
    /// ClearAllSlot walks them.
    /// </summary>
    protected override void Awake()
    {
        CreateSellSlot();
    }

    /// <summary>
    /// Each time the page is shown, the selection is cleared, the sort resets to NONE, and the hero
    /// list is rebuilt through handler_.Init.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        Init();

        sortButton.OnSoringReSet(AcquiredUnitList.Condition.NONE, false);

        handler_.Init();
    }

    public void OnDisable()
    {
    }

    void Start()
    {
        // Clicks on items in the scrolling list are routed to OnClickHeroSlot.
        handler_.SetCallFunc(OnClickHeroSlot);
    }

    public void OnClickCancel()
    {
        Init();
        SortListReSet();
    }
    
    void SortListReSet()
    {
        // Resets the shared AcquiredUnitList sort to NONE, then lets the sort button reapply its
        // current choice.
        ISingletonDontDestroy<AcquiredUnitList>.Instance.ReSetSortList(AcquiredUnitList.Condition.NONE);
        sortButton.OnSortingByCurrent();
    }

    /// <summary>
    /// Order: the scroll list checkmarks are cleared first, then the selected keys, then the sale
    /// row and cost labels.
    /// </summary>
    public void Init()
    {
        handler_.UnRegisterAll();
        materialHeros.Clear();
        ClearAllSlot();
    }

    public override void OnOpenPage(Texture blurTexture)
    {
        blurTexture_.mainTexture = blurTexture;
        gameObject.SetActive(true);
    }

    public void OnOpenPageWithItem(Texture blurTexture, int slotIndex)
    {
        blurTexture_.mainTexture = blurTexture;
        gameObject.SetActive(true);
    }


    /// <summary>
    /// Builds the pool once; the null check on emptySlots_ makes later calls return at once.
    /// </summary>
    public void CreateSellSlot()
    {
        if(emptySlots_ != null)
            return;

        for (int i = 0; i < 15; i++)
        {
            GameObject slot = ClientGameDefine.CreateDynamicObject(heroPrefab_, heroGrids_.transform);
            // Each sale slot passes its own GameObject to OnClickMaterialCancel, so a click on a
            // filled slot removes that hero.
            AddClickEvent(slot, "OnClickMaterialCancel");
            slot.SetActive(true);
        }

        heroGrids_.Reposition();

        heroSelectSlots_ = heroGrids_.GetChildList();

        for (int i = 0; i < heroSelectSlots_.Count; i++)
        {
            heroSelectSlots_[i].gameObject.SetActive(false);
        }

        if (emptySlots_ == null)
        {
            // emptySlots_[i] and heroSelectSlots_[i] are treated as a pair: a filled sale slot
            // hides its placeholder, and clearing it shows the placeholder again.
            emptySlots_ = emptyGrids_.GetChildList();
            heroSelectSlots_ = heroGrids_.GetChildList();
        }
    }
    public void AddClickEvent(GameObject obj, string callFunc)
    {
        HeroSlot itemSlot = obj.GetComponent<HeroSlot>();

        // The delegate's first parameter is bound to obj, so NGUI calls callFunc with the clicked
        // slot as its argument.
        EventDelegate ed = new EventDelegate(this, callFunc);
        ed.parameters[0] = ClientUtilityDefine.MakeParameter(obj, typeof(GameObject));
        EventDelegate.Add(itemSlot.GetComponent<UIButton>().onClick, ed);
    }
    
    /// <summary>
    /// Removes the hero from the scroll list's registrations, empties the whole row, and refills it
    /// from the remaining keys, so no gaps remain. Example: removing the second of three heroes
    /// puts the third into slot 1.
    /// </summary>
    public void OnClickMaterialCancel(GameObject selectSlot)
    {
        HeroSlot itemSlot = selectSlot.GetComponent<HeroSlot>();
        handler_.UnRegister(itemSlot.uniqueKey);

        ClearAllSlot();

        SortMaterialSlot(itemSlot.uniqueKey);

        CalcSellCost();
    }

    public void OnClickHeroSlot(GameObject obj, bool enable = false)
    {
        _selectHeroSlot = obj.GetComponent<HeroSlot>();
        if (_selectHeroSlot == null)
        {
            return;
        }
        
        if (_selectHeroSlot.uniqueKey == AccountDataManager.RepresentHeroUniqueKey)
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_cant_sell_leaderhero"));
            return;
        }


        // Heroes of star rank 4 or more that are not yet selected need confirmation, and
        // SelectHeroCheck runs only if the user accepts. When 15 heroes are already selected the
        // dialog is skipped, and OnClickHeroSlotOk shows the full-row notice instead.
        if (materialHeros.Count != 15 && _selectHeroSlot.GetStarRank() >= 4 && !_selectHeroSlot.IsChecked)
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton,
                Localization.Get("Notice"),Localization.Get("msg_hero_sell_warning"),
                null,null,
                new ClientGlobalDefine.OnEvent(SelectHeroCheck));  

            return; 
        }

        SelectHeroCheck();
    }

    void SelectHeroCheck()
    {
        OnClickHeroSlotOk(_selectHeroSlot);
    }

    /// <summary>
    /// Works on the _selectHeroSlot field. A hero that is already checked is toggled off; otherwise
    /// it takes the first free sale slot.
    /// </summary>
    public void OnClickHeroSlotOk(HeroSlot obj)
    {
        if (_selectHeroSlot == null)
        {
            return;
        }

        if (_selectHeroSlot.IsChecked)
        {
            _selectHeroSlot.SetChecked(false, HeroCheckType.Default);
            OnClickMaterialCancel(_selectHeroSlot.gameObject);
            return;
        }

        int canRegisterIndex = GetEmptySlotIndex();
        if (canRegisterIndex == -1)
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_NotSelectItem"));
            return;
        }

        handler_.RegisterSlot(_selectHeroSlot.gameObject);
        materialHeros.Add(_selectHeroSlot.uniqueKey);

        HeroSlot materialSlot = heroSelectSlots_[canRegisterIndex].gameObject.GetComponent<HeroSlot>();
        heroSelectSlots_[canRegisterIndex].gameObject.SetActive(true);
        materialSlot.Display(_selectHeroSlot.uniqueKey);

        CalcSellCost();
    }

    //구매 > 재료(판매) 슬롯 재정렬
    void SortMaterialSlot(long uniqueKey)
    {
        if (materialHeros.Contains(uniqueKey))
        {
            materialHeros.Remove(uniqueKey);
        }

        if (materialHeros.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < materialHeros.Count; i++)
        {
            int canRegisterIndex = GetEmptySlotIndex();
            HeroSlot materialSlot = heroSelectSlots_[canRegisterIndex].gameObject.GetComponent<HeroSlot>();
            heroSelectSlots_[canRegisterIndex].gameObject.SetActive(true);

            materialSlot.Display(materialHeros[i]);
        }
    }

    /// <summary>
    /// Totals come from the hero table's sell columns for each selected hero. Example: heroes worth
    /// 1200 and 300 gold show 1500 with culture group separators ("1,500" in an English culture).
    /// The sale button is enabled only when the gold total is above zero.
    /// </summary>
    void CalcSellCost()
    {
        getGold_ = 0;
        getCrystal_ = 0;
        
        for (int i = 0; i < materialHeros.Count; i++)
        {
            ServerStat stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(materialHeros[i]);

            getGold_ += ClientTableDataBaseDefine.Hero.GetintColumn(stat.uniqueID, FieldHero.FIELD.HERO_Sell_Gold);
            getCrystal_ += ClientTableDataBaseDefine.Hero.GetintColumn(stat.uniqueID, FieldHero.FIELD.HERO_Sell_Crystal);
        }
        
        sellcost_.text = string.Format("{0:n0}", getGold_);
        sellcrystal_.text = string.Format("{0:n0}", getCrystal_);

        if (buttonSale)
        {
            buttonSale.isEnabled = 0 < getGold_;
        }
    }

    /// <summary>
    /// Takes the first visible placeholder, hides it and returns its index; indices above 14 return
    /// -1, so at most 15 slots are handed out.
    /// </summary>
    int GetEmptySlotIndex()
    {
        for (int i = 0; i < emptySlots_.Count; i++)
        {
            if (emptySlots_[i].gameObject.activeSelf)
            {
                if (i > 14)
                {
                    return -1;
                }
                emptySlots_[i].gameObject.SetActive(false);
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Hides every slot in slotList whose InventoryItemSlot (found by the className component name)
    /// has the same unique key as src, and shows the placeholder at the same index.
    /// </summary>
    void GetRegisteredSlotIndex(InventoryItemSlot src, List<Transform> slotList, string className)
    {
        for (int i = 0; i < slotList.Count; i++)
        {
            InventoryItemSlot itemSlot = slotList[i].gameObject.GetComponent(className) as InventoryItemSlot;

            if (itemSlot.info_.uniqueKey == src.info_.uniqueKey)
            {
                slotList[i].gameObject.SetActive(false);
                emptySlots_[i].gameObject.SetActive(true);
            }
        }
    }

    public void OnClickSellBtuuon()
    {
        HeroSlot tempSlot = null;

        for (int i = 0; i < heroSelectSlots_.Count; i++)
        {
            if (!heroSelectSlots_[i].gameObject.activeSelf)
            {
                continue;
            }

            tempSlot = heroSelectSlots_[i].gameObject.GetComponent<HeroSlot>();

            if (tempSlot == null)
            {
                continue;
            }
            if (ClientTableDataBaseDefine.Hero.Check(tempSlot.uniqueID) == false)
            {
                continue;
            }

            Main.Instance.ShowWait();
        }
    }

    /// <summary>
    /// Shows every placeholder whose paired sale slot has a HeroSlot. It touches only the UI, not
    /// materialHeros.
    /// </summary>
    private void ClearAllSlot()
    {
        HeroSlot tempSlot = null;

        if (heroSelectSlots_ != null)
        {
            for (int i = 0; i < heroSelectSlots_.Count; i++)
            {
                tempSlot = heroSelectSlots_[i].gameObject.GetComponent<HeroSlot>();

                if (tempSlot == null)
                {
                    continue;
                }

                heroSelectSlots_[i].gameObject.SetActive(false);
                emptySlots_[i].gameObject.SetActive(true);
            }
        }
        
        sellcost_.text = "0";
        sellcrystal_.text = "0";

        if (buttonSale)
        {
            buttonSale.isEnabled = false;
        }
    }

    public void ClickSaleButton()
    {
        if (0 == materialHeros.Count)
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_NotSelectItem"));
            return;
        }

        if (heroSalePopup)
        {
            // SendHeroSellReq is passed as the popup's confirm action, and the totals are those
            // from the last CalcSellCost.
            heroSalePopup.SetInfo(materialHeros, getGold_, getCrystal_, SendHeroSellReq);
        }
    }


    public void SendHeroSellReq()
    {
        if (!ClientGlobalDefine.clientOnly)
        {
        	// On a server build the sale and the resource update are handled by the request, and
        	// HeroSaleEnd runs as its callback.
        	AcquiredUnitList.Instance.SendHeroSellReq(materialHeros,HeroSaleEnd);
            return;
        }

        for (int i = 0; i < materialHeros.Count; i++)
        {
            AcquiredUnitList.Instance.RemoveHero(materialHeros[i]);
        }
        
        // In client-only mode the cached totals are added to the account's current gold and
        // crystal.
        ResourceMenu.Instance.SetGoodsData(TypeCOSTTYPE.COST_TYPE.GOLD, AccountDataManager.gold + getGold_);
        ResourceMenu.Instance.SetGoodsData(TypeCOSTTYPE.COST_TYPE.CRYSTAL, AccountDataManager.crystal + getCrystal_);
        
        HeroSaleEnd();
    }

    public void HeroSaleEnd()
    {
        Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_herosell_complete"));
        // Resets the selection and sort after the sale.
        OnClickCancel();

    }
}
