/*
 * Drives a scrolling list of equipment items that the equipment screens share. It builds a sorted,
 * filtered list from the item manager's display elements and feeds it row by row into a pooled
 * infinite list. It also tracks which items the user has marked. DoSorting rebuilds itemSortList_
 * from the filter, category, equipable-only flag and exception keys, sorts it and calls Refresh,
 * which makes the list call PopulateListItemWithIndex for each visible pooled row. Marks live in
 * registeredItemSlotIndexes_, keyed by item uniqueKey with order numbers from 1 upward, and are
 * re-applied as rows are repopulated. Clicks never change marks here; they only pass the item's
 * next check state to the base class callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Equip manager page handler.
/// 장비 메인, 장비 합성에서 사용되는 공통 부분
/// </summary>
public class EquipManagerPageHandler : BaseItemScroll
{
    /// <summary>
    /// Categories shown by this list; DoSorting keeps only items whose table EQUIPTYPE is in it,
    /// and the first MAIN or SUB entry decides which slot component (MainEquipmentSlot or
    /// EquipmentSlot) the row lookups use.
    /// </summary>
    public TypeEQUIPTYPE.EQUIP_TYPE[] currentCategory_;

    /// <summary>
    /// Set by OnApplicationQuit so that OnDisable during shutdown skips the item manager call and
    /// the slot reset.
    /// </summary>
    [SerializeField]
    protected bool quit_ = false;

    /// <summary>
    /// Every label here gets the localized name of the chosen sort type in the OnOrderingBy
    /// methods.
    /// </summary>
    public UILabel[] currentOrder_    =   new UILabel[2];
    /// <summary>
    /// Its y scale shows the direction: -1 while ascending, 1 while descending.
    /// </summary>
    public GameObject _ascendingButton;
    /// <summary>
    /// Picks CompareClassification when true and CompareClassificationInverse when false at the end
    /// of DoSorting.
    /// </summary>
    bool _ascendingOrder = true;

    /// <summary>
    /// Hero used for MAIN rows: if it is a valid hero row, populated slots get
    /// SetEquipableMainItem, and the equipable-only filter tests items against it.
    /// </summary>
    protected int equipHeroUID_ = 0;
    /// <summary>
    /// When true, DoSorting drops MAIN-category items that equipHeroUID_ cannot equip; changed
    /// through ShowEquipableOnly, which re-sorts.
    /// </summary>
    protected bool checkEquipableOnly_ = false;
    public bool CheckEquipableOnly
    {
        get
        {
            return checkEquipableOnly_;
        }
    }

    /// <summary>
    /// Marked items, uniqueKey to the order number shown on the slot. New keys get Count + 1, so
    /// numbers run 1, 2, 3 in marking order, and ReOrdering closes the gap after a removal.
    /// </summary>
    protected Dictionary<long, int> registeredItemSlotIndexes_ = new Dictionary<long, int>();
    /// <summary>
    /// Keys that DoSorting leaves out of the list; AddExceptionSlot keeps it free of duplicates.
    /// </summary>
    protected List<long> exceptionSlots_ = new List<long>();

    /// <summary>
    /// Mark style RegisterSlot applies to a row: Ordered shows the order number, Checked a plain
    /// tick.
    /// </summary>
    protected InventoryItemSlot.ItemCheckType checkType_ = InventoryItemSlot.ItemCheckType.Checked;

    //클래스 생성시 필터 타입
    protected ItemDataManager.FilterType currentFilterType_;
    /// <summary>
    /// Reference item passed to UpdateFilterDisplayElement together with currentFilterType_; only
    /// read when the filter type is not FilterType_None.
    /// </summary>
    protected ItemDataManager.ItemInfo currentFilterMainItem;

    public UIToggle[] toggles;
    /// <summary>
    /// When true, each enable resets the sort controls to kind and ascending before re-sorting.
    /// </summary>
    public bool OrderInit = false;

    // unity callback //////////////////////////////////////////////////////
    protected virtual void OnEnable()
    {
        // Refresh returns early while the panel is missing, so it must exist before the re-sort
        // below.
        if (infiniteList_.draggablePanel.panel == null)
        {
            infiniteList_.SetSelfPanel();
        }
        // The matching OnOrderingBy call below rebuilds the rows from current data.
        itemSortList_.Clear();

        if (false != OrderInit)
        {
            InitSortButton();
        }
        
        // Re-sorts with the type DoSorting stored last, so reopening the page keeps the user's
        // choice unless OrderInit reset it to kind.
        if (currentSortingType_ == SortingType.kind)
        {
            OnOrderingByKind();
        }
        else if (currentSortingType_ == SortingType.Grade)
        {
            OnOrderingByGrade();
        }
        else if (currentSortingType_ == SortingType.Level)
        {
            OnOrderingByLevel();
        }
    }

    // 초기화 진행
    public void InitSortButton()
    {
        // The sort type is reset either way; toggle visuals, arrow and direction are reset only
        // when toggles exist.
        currentSortingType_ = SortingType.kind;
        if (toggles != null && toggles.Length > 0)
        {
            toggles[0].startsActive = true;
            toggles[0].Set(true);
            
            // Each toggle needs a UIToggledObjects with at least one activate and one deactivate
            // entry: the first toggle gets the active look, every other toggle the inactive look.
            toggles[0].GetComponent<UIToggledObjects>().activate[0].gameObject.SetActive(true);
            toggles[0].GetComponent<UIToggledObjects>().deactivate[0].gameObject.SetActive(false);

            // 종류 정렬 초기화
            for ( int i = 1; i < toggles.Length; ++i)
            {
                toggles[i].GetComponent<UIToggledObjects>().activate[0].gameObject.SetActive(false);
                toggles[i].GetComponent<UIToggledObjects>().deactivate[0].gameObject.SetActive(true);
            }

            // -1 on y is the ascending arrow, the same mapping OnAscendingOrder uses.
            _ascendingButton.transform.localScale = new Vector3(1.0f, -1.0f, 1.0f);
            _ascendingOrder = true;
        }
    }

    protected virtual void OnDisable()
    {
        if (quit_)
            return;

        ISingletonDontDestroy<ItemDataManager>.Instance.ConfimationItems();

        // 활성창을 닫을때 현재 등록된 index들을 아이템들을 꺼버림.
        // 장비조합만 하고 판매화면에 장비가 남아있으면 판매창에서도 해제되기때문.
        for (int i = 0; i < currentCategory_.Length; ++i)
        {
            // The return stops at the first MAIN or SUB entry, so only that kind's rows are
            // unchecked; this is visual only and registeredItemSlotIndexes_ keeps its entries.
            switch (currentCategory_[i])
            {
                case TypeEQUIPTYPE.EQUIP_TYPE.MAIN:
                    {
                        UnCheckedAllSlot("MainEquipmentSlot");
                        return;
                    }
                case TypeEQUIPTYPE.EQUIP_TYPE.SUB:
                    {
                        UnCheckedAllSlot("EquipmentSlot");
                        return;
                    }
            }
        }
    }

    /// <summary>
    /// Applies to later RegisterSlot calls; rows already marked keep their style.
    /// </summary>
    public void SetCheckType(InventoryItemSlot.ItemCheckType type)
    {
        checkType_ =    type;
    }

    // set filtering type//////////////////////////////////////////////
    public void SetFilterData(ItemDataManager.FilterType type, ItemDataManager.ItemInfo info)
    {
        // Stored only; the next DoSorting applies the filter.
        currentFilterType_ = type;
        currentFilterMainItem = info;
    }
   
    protected virtual void OnApplicationQuit()
    {
        quit_ = true;
    }
    ////////////////////////////////////////////////////////////////////

    public void ClearCheckedInfo()
    {
        // Forgets every mark without touching the rows' check visuals, unlike UnRegisterAll.
        registeredItemSlotIndexes_.Clear();
    }

    /// <summary>
    /// The exclusion takes effect on the next DoSorting; adding a key does not re-sort.
    /// </summary>
    public void AddExceptionSlot(long uniqueKey)
    {
        for (int i =    0; i < exceptionSlots_.Count; i++)
        {
            if (exceptionSlots_[i] == uniqueKey)
                return;
        }
        exceptionSlots_.Add(uniqueKey);
    }

    /// <summary>
    /// Since AddExceptionSlot never stores a key twice, at most one entry matches; the key shows
    /// again after the next DoSorting.
    /// </summary>
    public void RemoveExceptionSlot(long uniqueKey)
    {
        for (int i =    0; i < exceptionSlots_.Count; i++)
        {
            if (exceptionSlots_[i] == uniqueKey)
                exceptionSlots_.RemoveAt(i);
        }
    }

    public void ClearExceptionSlotList()
    {
        exceptionSlots_.Clear();
    }

    protected bool IsExcepted(long uniqueKey)
    {
        for (int i =    0; i < exceptionSlots_.Count; i++)
        {
            if (exceptionSlots_[i] == uniqueKey)
                return true;
        }

        return false;
    }

    protected override void Refresh(bool bRepositionList)
    {
        if (itemSortList_ == null)    return;

        // OnEnable assigns the panel through SetSelfPanel when it is missing.
        if ( infiniteList_.draggablePanel.panel == null)
        {
            return;
        }

        // count만큼 리스트를 만듬.
        infiniteList_.InitTableView2(itemSortList_.Count, 0, infiniteList_.table.viewCount, PopulateListItemWithIndex, false, bRepositionList);
    }


    /// <summary>
    /// Called by the infinite list for each pooled row it shows: item is the reused row object,
    /// index its position in itemSortList_.
    /// </summary>
    public override void PopulateListItemWithIndex(Transform item, int index)
    {
        InventoryItemSlot itemSlot  = null;

        TypeEQUIPTYPE.EQUIP_TYPE usingType = TypeEQUIPTYPE.EQUIP_TYPE.INVALID;

        // Tries categories in order until a row component is found; non-MAIN/SUB entries are
        // skipped, so usingType ends as the category whose component was found.
        for (int i = 0; i < currentCategory_.Length; ++i)
        {
            if (null != itemSlot)   continue;

            usingType  = currentCategory_[i];

            switch (usingType)
            {
                case TypeEQUIPTYPE.EQUIP_TYPE.MAIN:
                    itemSlot = item.gameObject.GetComponent<MainEquipmentSlot>();
                    break;
                case TypeEQUIPTYPE.EQUIP_TYPE.SUB:
                    itemSlot = item.gameObject.GetComponent<EquipmentSlot>();
                    break;
                default:
                    continue;
            }
        }

        // A row carrying neither slot component is left as it is.
        if (null == itemSlot) return;

        // 대부분의 상황에서 itemPool에는 유저데이터가 넘어가지만
        // 그 수보다 item pool의 수가 더 많을 수 있기 때문에 (item pool 은 겹치지 않기 때문에)
        // 못돌아가게 해준다.
        if (itemSortList_.Count - 1 < index)
        {
            itemSlot.info_.Clear();
            itemSlot.Initialize();

            return;
        }

        // The row reads the full item data by key; the sort entries only carry the fields needed
        // for ordering.
        ItemDataManager.ItemInfo data   = new ItemDataManager.ItemInfo();

        ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(itemSortList_[index].uniqueKey,ref data);


        // 아이템 정보가 엑셀과 매칭이 되지않는 경우 아이템 슬롯을 초기화해서 보여준다.
        // 정보를 넘겨주지 않는다.
        if (false == ClientTableDataBaseDefine.Equipment.Check(data.uniqueID))
        {
            itemSlot.info_.Clear();
            itemSlot.Initialize();
            return;
        }

        // MAIN rows with a valid equipHeroUID_ also get SetEquipableMainItem after Display; every
        // other case only displays.
        if (usingType == TypeEQUIPTYPE.EQUIP_TYPE.MAIN)
        {
            if (true == ClientTableDataBaseDefine.Hero.Check(equipHeroUID_))
            { 
                itemSlot.Display(data);
                ClientGameDefine.SetEquipableMainItem(equipHeroUID_, itemSlot as MainEquipmentSlot);
            }

            else
            {
                itemSlot.Display(data);
            }
        }
        else
        {
            itemSlot.Display(data);
        }

        // 등록 여부
        if (IsRegistered(data.uniqueKey))
        {
            // Pooled rows are reused for other items while scrolling, so a marked item's check is
            // re-applied each time its row is filled; RegisterSlot without an order number keeps
            // the stored number.
            RegisterSlot(data.uniqueKey);
        }

        // 슬롯 누르면 실행할 것 연결 OnClickItem
        EventDelegate ed = new EventDelegate(gameObject.GetComponent<EquipManagerPageHandler>(), "OnClickItem");
        // The row's GameObject is the single parameter, so OnClickItem on this object's
        // EquipManagerPageHandler knows which slot was pressed.
        ed.parameters[0] = ClientUtilityDefine.MakeParameter( itemSlot.gameObject, typeof(GameObject));
        EventDelegate.Add(itemSlot.itemButton.onClick, ed);
    }

    // slot이 클릭되면 실행
    protected override void OnClickItem(GameObject obj)
    {
        // check is the state the slot should switch to, the opposite of what it shows now; the
        // callbacks decide whether to mark or unmark.
        bool check = false;

        InventoryItemSlot itemSlot = obj.GetComponent<InventoryItemSlot>();
        if (null == itemSlot)
            return;

        if (itemSlot.IsChecked)
            check = false;
        else
            check = true;

        // 실행할 함수가 있다면
        if (callFunc_ != null)
            callFunc_(obj, check);

        // 실행할 함수가 있다면
        if (callWithSelfFunc_ != null)
            callWithSelfFunc_(obj, gameObject, check);
    }

    /// <summary>
    /// Acts only if the item currently has a row in the pool, clicking the first matching row;
    /// otherwise nothing happens.
    /// </summary>
    public void OnClickItemForce(long uniqueKey)
    {
        int itemCount = infiniteList_.ItemPool.Count;

        for (int i = 0; i < itemCount; ++i)
        {
            InventoryItemSlot itemSlot = infiniteList_.ItemPool[i].gameObject.GetComponent<InventoryItemSlot>();

            if (null == itemSlot)
                continue;

            if (uniqueKey == itemSlot.info_.uniqueKey)
            {
                OnClickItem(itemSlot.gameObject);
                return;
            }
        }
    }

    /// <summary>
    /// Counts every mark, including items whose rows are not in the pool.
    /// </summary>
    public int GetRegisteredItemCount()
    {
        return registeredItemSlotIndexes_.Count;
    }

    /// <summary>
    /// Appends every marked key to slotList. Without repetition, keys already there are skipped:
    /// slotList {5} with marks {5, 7} becomes {5, 7}; with repetition it becomes {5, 5, 7}. Returns
    /// the number of marks, not the number appended.
    /// </summary>
    public int GetRegisteredItem(ref List<long> slotList, bool repetition = false)
    {
        int index = 0;
        bool addCheck=false;

        foreach (KeyValuePair<long, int> item in registeredItemSlotIndexes_)
        {
            if (repetition == false)
            {
                addCheck = false;

                index = 0;
                while (slotList.Count > index)
                {
                    if(slotList[index] == item.Key)
                    {
                        addCheck = true;
                    }
                    index++;
                }

                if(addCheck == false)
                slotList.Add(item.Key);
            }
            else            
                slotList.Add(item.Key);
            
        }

        return registeredItemSlotIndexes_.Count;
    }

    /// <summary>
    /// 슈퍼 비직관적인 함수
    /// 반드시 해제해주어야한다. ( 잠금여부 확인상 )
    /// </summary>
    public void UnRegisterAll()
    {
        // Unchecks every pooled row with an InventoryItemSlot and drops all marks, so no order
        // numbers need shifting.
        int itemCount = infiniteList_.ItemPool.Count;

        for (int i = 0; i < itemCount; i++)
        {
            InventoryItemSlot itemSlot = infiniteList_.ItemPool[i].gameObject.GetComponent<InventoryItemSlot>();

            if (null == itemSlot)
                continue;

            itemSlot.SetChecked(false);
        }

        registeredItemSlotIndexes_.Clear();
    }

    /// <summary>
    /// Only rows in the pool with the named component are counted, unlike GetRegisteredItemCount,
    /// which counts all marks.
    /// </summary>
    protected int GetCheckedSlotCount(string className)
    {
        int checkedCount = 0;
        int itemCount = infiniteList_.ItemPool.Count;

        for (int i = 0; i < itemCount; ++i)
        {
            InventoryItemSlot itemSlot = infiniteList_.ItemPool[i].gameObject.GetComponent(className) as InventoryItemSlot;

            if (null == itemSlot)
                continue;

            if (itemSlot.IsChecked)
                checkedCount++;
        }
        return checkedCount;
    }

    /// <summary>
    /// Visual only; registeredItemSlotIndexes_ is not changed.
    /// </summary>
    protected void UnCheckedAllSlot(string calssName)
    {
        int itemCount = infiniteList_.ItemPool.Count;

        for (int i = 0; i < itemCount; ++i)
        {
            InventoryItemSlot itemSlot = infiniteList_.ItemPool[i].gameObject.GetComponent(calssName) as InventoryItemSlot;

            if (null == itemSlot)
                continue;

            itemSlot.SetChecked(false);
        }
    }

    /// <summary>
    /// Same first MAIN-or-SUB rule as OnDisable and RegisterSlot; gives an empty string when
    /// currentCategory_ holds neither.
    /// </summary>
    protected string GetCategoryName()
    {
        for (int i = 0; i < currentCategory_.Length; ++i)
        {
            switch (currentCategory_[i])
            {
                case TypeEQUIPTYPE.EQUIP_TYPE.MAIN:
                    {
                        return "MainEquipmentSlot";
                    }
                case TypeEQUIPTYPE.EQUIP_TYPE.SUB:
                    {
                        return "EquipmentSlot";
                    }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Uses the first MAIN or SUB slot class and no order number, so an existing mark keeps its
    /// number and a new one gets Count + 1.
    /// </summary>
    protected void RegisterSlot(long uniqueKey)
    {
        for (int i = 0; i < currentCategory_.Length; ++i)
        {
            switch (currentCategory_[i])
            {
                case TypeEQUIPTYPE.EQUIP_TYPE.MAIN:
                    {
                        RegisterSlot(uniqueKey, "MainEquipmentSlot");
                        return;
                    }
                case TypeEQUIPTYPE.EQUIP_TYPE.SUB:
                    {
                        RegisterSlot(uniqueKey, "EquipmentSlot");
                        return;
                    }
            }
        }
    }

    /// <summary>
    /// Marks the first pooled row with this key and records it. If the item has no row in the pool
    /// nothing is recorded, except when the pool is empty and forceCheck is set, which adds only
    /// the dictionary entry. A positive orderNumber replaces the stored number.
    /// </summary>
    public void RegisterSlot(long uniqueKey, string className, int orderNumber = -1, bool forceCheck = false)
    {
        int number = 0;

        for (int i = 0; i < infiniteList_.ItemPool.Count; ++i)
        {
            InventoryItemSlot itemSlot = infiniteList_.ItemPool[i].gameObject.GetComponent(className) as InventoryItemSlot;

            if (null == itemSlot)
                continue;

            if (itemSlot.info_.uniqueKey != uniqueKey)
                continue;

            // The number reaches SetChecked, where only the Ordered style displays it.
            number = AddCheckedItemSlotIndex(itemSlot.info_.uniqueKey, orderNumber);
            itemSlot.SetChecked(true, checkType_, number);
            break;
        }

        // 아이템 풀에 한개도 등록되어 잇지 않다면
        // 풀에 등록되어 있는 것 상관없이 체크를 해준다. ( 큰 의미 없다. )
        if (infiniteList_.ItemPool.Count == 0 && true == forceCheck)
        {
            AddCheckedItemSlotIndex(uniqueKey, orderNumber);
        }
    }

    /// <summary>
    /// An existing key is overwritten only by a positive orderNumber, otherwise returned unchanged.
    /// A new key without one takes Count + 1 before it is added: marks {A:1, B:2} give a new C the
    /// number 3. A positive number is stored as given.
    /// </summary>
    protected int AddCheckedItemSlotIndex(long uniqueKey, int orderNumber)
    {
        if (registeredItemSlotIndexes_.ContainsKey(uniqueKey))
        {
            if (orderNumber > 0)
            {
                registeredItemSlotIndexes_[uniqueKey] = orderNumber;
                return registeredItemSlotIndexes_[uniqueKey];
            }
            else
                return registeredItemSlotIndexes_[uniqueKey];
        }

        if (orderNumber > 0)
            registeredItemSlotIndexes_[uniqueKey] = orderNumber;
        else
            registeredItemSlotIndexes_[uniqueKey] = registeredItemSlotIndexes_.Count + 1;

        return registeredItemSlotIndexes_[uniqueKey];
    }

    /// <summary>
    /// Returns the removed item's order number, or 0 when it was not marked or has no row in the
    /// pool; the mark is only removed while its row is pooled.
    /// </summary>
    public int UnRegisterSlot(long uniqueKey, string className)
    {
        int searchIndex = 0;

        for (int i = 0; i < infiniteList_.ItemPool.Count; i++)
        {
            InventoryItemSlot itemSlot = infiniteList_.ItemPool[i].gameObject.GetComponent(className) as InventoryItemSlot;

            if (itemSlot.info_.uniqueKey != uniqueKey)
                continue;

            // 먼저 빠져야 하는 슬롯이 등록된 슬롯인지 체크해준다.
            if (registeredItemSlotIndexes_.ContainsKey(uniqueKey))
            {
                searchIndex =   registeredItemSlotIndexes_[uniqueKey];
                // ReOrdering runs while the key is still present; its own value equals
                // searchIndex, is not greater, and so is left alone before Remove.
                ReOrdering(searchIndex);
                registeredItemSlotIndexes_.Remove(uniqueKey);
            }

            itemSlot.SetChecked(false);
            return searchIndex;
        }

        return searchIndex;
    }

    /// <summary>
    /// Moves every number above removedNumber down by one: marks {A:1, B:2, C:3} with 2 removed
    /// leave C at 2. Changes are gathered first because a Dictionary cannot be modified during
    /// foreach.
    /// </summary>
    public void ReOrdering(int removedNumber)
    {
        List<long> modifyKeys = new List<long>();
        List<int> modifyNumbers = new List<int>();
        foreach (KeyValuePair<long, int> item in registeredItemSlotIndexes_)
        {
          
            if (item.Value > removedNumber)
            {
                modifyKeys.Add(item.Key);
                modifyNumbers.Add(item.Value-1);
            }
        }

        string className = GetCategoryName();

        for (int i = 0; i < modifyKeys.Count; ++i)
        {
            // Updating the dictionary directly also renumbers items without a pooled row;
            // RegisterSlot then redraws the visible row's number.
            registeredItemSlotIndexes_[modifyKeys[i]] = modifyNumbers[i];
            RegisterSlot(modifyKeys[i], className, modifyNumbers[i]);
        }
    }

    /// <summary>
    /// Flips the direction and re-sorts with the current sort type.
    /// </summary>
    public void OnAscendingOrder()
    {
        // 현재 활성화되어 있다면 내림차순으로 변경
        if (_ascendingOrder == true)
        {
            _ascendingButton.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            _ascendingOrder = false;
        }
        else
        {
            _ascendingButton.transform.localScale = new Vector3(1.0f, -1.0f, 1.0f);
            _ascendingOrder = true;
        }
         DoSorting(currentCategory_, currentSortingType_);
    }

    public void OnOrderingByKind()
    {
        // The list is sorted only while this object is active in the hierarchy, and only then does
        // currentSortingType_ change; the labels are updated either way.
        ISingletonDontDestroy<ItemDataManager>.Instance.ConfimationItems();

        if (true == gameObject.activeInHierarchy)
            DoSorting(currentCategory_, SortingType.kind);

        for (int i = 0; i < currentOrder_.Length; i++)
        {
            currentOrder_[i].text = Localization.Get("kind");
        }
    }

    public void OnOrderingByGrade()
    {
        // Same steps as OnOrderingByKind with SortingType.Grade and the GradeOder label.
        ISingletonDontDestroy<ItemDataManager>.Instance.ConfimationItems();

        if (true == gameObject.activeInHierarchy)
            DoSorting(currentCategory_, SortingType.Grade);

        for (int i = 0; i < currentOrder_.Length; i++)
        {
            currentOrder_[i].text = Localization.Get("GradeOder");
        }
    }

    public void OnOrderingByLevel()
    {
        // Same steps as OnOrderingByKind with SortingType.Level and the Level label.
        ISingletonDontDestroy<ItemDataManager>.Instance.ConfimationItems();

        if (true == gameObject.activeInHierarchy)
            DoSorting(currentCategory_, SortingType.Level);

        for (int i = 0; i < currentOrder_.Length; i++)
        {
            currentOrder_[i].text = Localization.Get("Level");
        }
    }

    /// <summary>
    /// Used by ShowEquipableOnly to rebuild with unchanged sort type and direction.
    /// </summary>
    public void DoSortingWithCurrentSetting()
    {
        DoSorting(currentCategory_, currentSortingType_);
    }

    protected bool CheckCategory(TypeEQUIPTYPE.EQUIP_TYPE[] categories, TypeEQUIPTYPE.EQUIP_TYPE category)
    {
        for (int i = 0; i < categories.Length; ++i)
        {
            if(categories[i] == category)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Keeps an item only if its table type is in category, it passes the equipable-only check and
    /// its key is not excepted, then sorts and refreshes with the position reset.
    /// </summary>
    protected virtual void DoSorting(TypeEQUIPTYPE.EQUIP_TYPE[] category, SortingType sortingType)
    {
        int i = 0;

        itemSortList_.Clear();

        if (currentFilterType_ != ItemDataManager.FilterType.FilterType_None) //필터 타입으로 들어왔을 때(필터 됐을 때)
        {
            ISingletonDontDestroy<ItemDataManager>.Instance.UpdateFilterDisplayElement(currentFilterType_, currentFilterMainItem);
            //UpdateFilterDisplayElement : currentFilterType_값으로 필터링 element 를 생성해줌.
        }
        else
        {
            ISingletonDontDestroy<ItemDataManager>.Instance.UpdateDisplayElement();
        }

        // displayEles_ is read after one of the update calls above has been made.
        for (i = 0; i < ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_.Count; ++i)
        {
            SortingItemEle sortingItem = new SortingItemEle();

            sortingItem.uniqueID = ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_[i].uniqueID;
            sortingItem.uniqueKey = ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_[i].uniqueKey;


            // Category 별로 Sort를 위한 데이터 정보를 더 모아준다.
            sortingItem.type = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(sortingItem.uniqueID, FieldEquipment.FIELD.EQUIPTYPE);
            // Type, attack type and grade come from the equipment table row for uniqueID; level
            // comes from the display element.
            sortingItem.attackType = (TypeHEROATTACKTYPE.HERO_ATTACK_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(sortingItem.uniqueID, FieldEquipment.FIELD.ATTACKTYPE);
            sortingItem.grade = (byte)ClientTableDataBaseDefine.Equipment.GetintColumn(sortingItem.uniqueID, FieldEquipment.FIELD.GRADE);
            sortingItem.level = (int)ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_[i].level;


            if (CheckCategory(category, sortingItem.type) == false)
            {
                continue;
            }

            // ListView의 생성하기 전에 classification의 정보를 넣는다.
            if (sortingItem.classifications == null)
            {
                sortingItem.classifications = new List<int>();
                
            }
            else
            {
                sortingItem.classifications.Clear();
            }

            // Each sort type puts its own key first and the other two after; attack type is
            // negated, so it runs in the opposite numeric direction to the rest. By Grade, grade
            // 4, attack type 2, level 10 give [4, -2, 10].
            switch (sortingType)
            {
                case SortingType.kind:
                    {
                        sortingItem.classifications.Add(-1 * (int)sortingItem.attackType);
                        sortingItem.classifications.Add((int)sortingItem.grade);
                        sortingItem.classifications.Add((int)sortingItem.level);
                    }
                    break;
                case SortingType.Grade:
                    {
                        sortingItem.classifications.Add((int)sortingItem.grade);
                        sortingItem.classifications.Add(-1 * (int)sortingItem.attackType);
                        sortingItem.classifications.Add((int)sortingItem.level);
                    }
                    break;
                case SortingType.Level:
                    {
                        sortingItem.classifications.Add((int)sortingItem.level);
                        sortingItem.classifications.Add(-1 * (int)sortingItem.attackType);
                        sortingItem.classifications.Add((int)sortingItem.grade);
                    }
                    break;
                default:
                    break;
            }
            
            // Every list then ends with the display level and uniqueID: by kind, grade 4, attack
            // type 2, level 10, uniqueID 1001 give [-2, 4, 10, 10, 1001]. An unknown sort type
            // gets only these two keys.
            sortingItem.classifications.Add(ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_[i].level);
            sortingItem.classifications.Add(sortingItem.uniqueID);

            // CheckEquipableOnly가 true 이며, equipment main category 을 갖고 있는 경우만 
            // 대상캐릭터 장비착용 조건을 체크해서 리스트에 담기.
            if (true == CheckCategory(category, TypeEQUIPTYPE.EQUIP_TYPE.MAIN) &&
                true == checkEquipableOnly_ &&
                false == ClientGameDefine.CheckEquipableMainItem(equipHeroUID_, sortingItem.uniqueID))
                continue;

            // 면제 리스트에 등록되어 있지 않아야 한다.
            if (true == IsExcepted(sortingItem.uniqueKey))
                continue;

            itemSortList_.Add(sortingItem);
        }

        // Both comparers come from the base class.
        if (false == _ascendingOrder)
        {
            itemSortList_.Sort(CompareClassificationInverse);
        }
        else
        {
            itemSortList_.Sort(CompareClassification);
        }
 
        Refresh(true);      // 리프레쉬 하는 로직. [true : 포지션인덱스 초기화, false : 유지]

        // Stored after the rebuild; OnEnable and DoSortingWithCurrentSetting reuse it.
        currentSortingType_ =   sortingType;
    }


    public bool IsRegistered(long uniqueKey)
    {
        return registeredItemSlotIndexes_.ContainsKey(uniqueKey);
    }

    /// <summary>
    /// Works only on pooled MainEquipmentSlot rows with a valid equipment row and uses heroGroupID,
    /// not equipHeroUID_. The SetChecked calls replace any registration mark on those rows while
    /// registeredItemSlotIndexes_ stays as it is.
    /// </summary>
    public void CheckEquipableItem(int heroGroupID)
    {
        for (int i = 0; i < infiniteList_.ItemPool.Count; i++)
        {
            if (infiniteList_.ItemPool[i] == null)
                continue;

            MainEquipmentSlot item = infiniteList_.ItemPool[i].gameObject.GetComponent<MainEquipmentSlot>();
            if (null == item )
                continue;

            if (false == ClientTableDataBaseDefine.Equipment.Check(item.uniqueID))
                continue;

            // Rows whose item the hero cannot equip get the red barred mark; the others are
            // unchecked.
            if (false == ClientGameDefine.CheckEquipableMainItem(heroGroupID, item.uniqueID))
                item.SetChecked(true, InventoryItemSlot.ItemCheckType.Disabled);
            else
                item.SetChecked(false);
        }
    }


    public void SetEquipHero(int heroUID)
    {
        equipHeroUID_ = heroUID;
    }

    public void ShowEquipableOnly(bool enable)
    {
        // No re-sort when the flag does not change.
        if (enable == checkEquipableOnly_)  return;

        checkEquipableOnly_ = enable;

        DoSortingWithCurrentSetting();
    }

    public void SetCategory(TypeEQUIPTYPE.EQUIP_TYPE _type, int _index)
    {
        // Indexes past the end are ignored; the array never grows. The new category applies from
        // the next DoSorting.
        if (_index >= currentCategory_.Length)
        {
            return;
        }

        currentCategory_[_index] = _type;
    }
}
