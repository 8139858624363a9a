/*
 * Drives the equipment remodeling tab. It gathers every armour item at MYSTERY rank or above from
 * hero equipment and the inventory, lets the player pick one, lets them lock some of its three
 * random option slots, and sends a remodel request to the server. The selection lives in
 * selectItemInfo and the lock flags in slotState, and RefreshAll redraws the name, option slots,
 * material count, item list and start button from those two. Cost and material come from the
 * Convert_Random_Option row chosen by the item's rank and the number of locked slots, so every
 * lock toggle calls RefreshAll. Awake must run before OnEnable so the icons exist, and the reply
 * handler rebuilds the list and selects the item again.
 */
using ClientNetwork;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ForgeEquipRemodelingTabPage : BaseTabPage
{
    private const int columCount = 5;

    public UILabel selectItemName;      // 선택된 아이템의 이름
    /// <summary>
    /// optionSlot, optionLabel, optionValueLabel, lockSprite and lockMask are each indexed 0 to 2
    /// by the loops below, so each needs at least three elements in the inspector.
    /// </summary>
    public GameObject[] optionSlot;     // 항목
    public UILabel[] optionLabel;       // 항목 이름
    public UILabel[] optionValueLabel;  // 항목 수치
    public UISprite[] lockSprite;       // 항목을 잠글것인지 풀것인지 결정
    public UISprite[] lockMask;         // 잠겨있는지 보여줌
    public UILabel materialCountLabel;  // 재료 갯수
    public UILabel costLabel;           // 비용

    public UIGrid inventoryItemSlotGrid;    // 인벤토리 아이템 슬롯(아이템 목록)
    public GameObject selectItemSlot;       // 선택된 아이템 슬롯
    private EquipmentSlot selectItemIcon;   // 선택된 아이템 아이콘
    public GameObject materialItemSlot;     // 재료 아이템 슬롯
    private EquipmentSlot materialItemIcon; // 재료 아이템 아이콘
    public GameObject itemIconPrefab;       // 아이템 아이콘 프리팹

    public GameObject readyStateButton;     // 시작 버튼 준비 상태
    public GameObject startStateButton;     // 시작 버튼 실행 상태

    /// <summary>
    /// Supplies the order type and direction read by SortItemList; only the Rare order type sorts
    /// anything.
    /// </summary>
    public SortPopupList sortPopupList;

    /// <summary>
    /// Both are found among the children in Awake; DisplayItemList fills dynamicScrollList rows and
    /// then resets uiScrollView's position.
    /// </summary>
    private UIScrollView uiScrollView;
    private DynamicScrollViewList dynamicScrollList;

    /// <summary>
    /// 재구성 가능한 장비 정보
    /// </summary>
    public class RemodelingItemInfo
    {
        /// <summary>
        /// Per-instance key of the item; 0 means no item, which is exactly what IsEmpty tests.
        /// </summary>
        public long itemUniqueKey;
        /// <summary>
        /// 0 for an inventory item, otherwise the key of the hero wearing it; SendRemodeling picks
        /// its packet layout from this value.
        /// </summary>
        public long ownerHeroUniqueKey;
        public TypeITEMRANK.ITEM_RANK rank;
        /// <summary>
        /// Three random option type and value pairs copied from the item info, indexed like the
        /// three option slots.
        /// </summary>
        public int[] randomType = new int[3];
        public int[] randomValue = new int[3];

        public RemodelingItemInfo()
        {
        }

        /// <summary>
        /// Returns the object to the state IsEmpty reports as empty, with rank NORMAL and all
        /// option types and values 0.
        /// </summary>
        public void Reset()
        {
            itemUniqueKey = 0;
            ownerHeroUniqueKey = 0;
            rank = TypeITEMRANK.ITEM_RANK.NORMAL;
            for (int i = 0; i < 3; i++)
            {
                randomType[i] = 0;
                randomValue[i] = 0;
            }
        }

        /// <summary>
        /// Only the item key is checked; the owner key and options do not affect the result.
        /// </summary>
        public bool IsEmpty()
        {
            if (itemUniqueKey == 0)
            {
                return true;
            }
            return false;
        }
    }

    // 장비 재구성 탭에 사용되는 정보
    private RemodelingItemInfo selectItemInfo = new RemodelingItemInfo();
    /// <summary>
    /// Every DisplayItemList call rebuilds this from scratch with new objects; GetItem hands out
    /// its elements by reference.
    /// </summary>
    private List<RemodelingItemInfo> itemList = new List<RemodelingItemInfo>();

    // 옵션 슬롯(옵션)
    private AdventureRemodelingLockType.FLAG[] slotState = new AdventureRemodelingLockType.FLAG[3];

    /// <summary>
    /// 어웨이크
    /// </summary>
    private void Awake()
    {
        // The reply handler is registered only when a network is in use; StartRemodeling also
        // stops in client-only mode, so no request is sent without the handler.
        if (!ClientGlobalDefine.clientOnly)
        {
            this.NetInit();
        }

        // Both components are looked up once here because DisplayItemList uses them on every
        // refresh.
        this.uiScrollView = base.GetComponentInChildren<UIScrollView>();
        this.dynamicScrollList = base.GetComponentInChildren<DynamicScrollViewList>();

        // Unity runs Awake before the first OnEnable, so both icons exist before RefreshAll calls
        // Display on them.
        this.Initialize();
    }

    /// <summary>
    /// 초기화
    /// </summary>
    private void Initialize()
    {
        // 선택 슬롯
        GameObject icon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(this.itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
        // Both icons are made from the same prefab and placed under their anchor slots with zero
        // offset and unit scale.
        icon.name = "SelectItemIcon";
        icon.transform.parent = this.selectItemSlot.transform;
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localScale = Vector3.one;
        this.selectItemIcon = icon.GetComponentInChildren<EquipmentSlot>();

        // 옵션 재료 슬롯
        GameObject iconMaterial = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(this.itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
        iconMaterial.name = "MaterialItemIcon";
        iconMaterial.transform.parent = this.materialItemSlot.transform;
        iconMaterial.transform.localPosition = Vector3.zero;
        iconMaterial.transform.localScale = Vector3.one;
        this.materialItemIcon = iconMaterial.GetComponentInChildren<EquipmentSlot>();
    }

    /// <summary>
    /// 온 인에이블
    /// </summary>
    private void OnEnable()
    {
        // Each time the tab is shown, the selection and all locks are cleared before the redraw,
        // so nothing carries over from the last visit.
        this.CancelSelect();
        this.RefreshAll();
    }

    private void CancelSelect()
    {
        // Reset works in place. If the selection is an element of itemList, that element is
        // cleared as well, and DisplayItemList replaces it on the next refresh.
        selectItemInfo.Reset();

        for (int i = 0; i < 3; ++i)
        {
            optionLabel[i].text = string.Empty;
            optionValueLabel[i].text = string.Empty;
            // The flag, sprite and mask are set together, so cost and material fall back to the
            // zero-lock table row.
            slotState[i] = AdventureRemodelingLockType.FLAG.UNLOCK;
            lockSprite[i].spriteName = "Lobby_icon_unlock";
            this.lockMask[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 재구성 가능한 아이템인가?
    /// </summary>
    private bool IsEnableRemodelingItem(int _itemID)
    {
        // 장비가 아니면 배제.
        TypeEQUIPTYPE.EQUIP_TYPE equipType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(_itemID, FieldEquipment.FIELD.EquipType);
        // _itemID is the Equipment table id, not the per-instance key; only ARMOUR passes this
        // first test.
        if (equipType != TypeEQUIPTYPE.EQUIP_TYPE.ARMOUR)
        {
            return false;
        }

        // 등급이 낮으면 배제.
        TypeITEMRANK.ITEM_RANK rank = (TypeITEMRANK.ITEM_RANK)ClientTableDataBaseDefine.Equipment.GetintColumn(_itemID, FieldEquipment.FIELD.ItemRank);
        // Ranks are compared as ints, so MYSTERY and every rank with a larger value pass, and
        // lower ranks are dropped.
        if ((int)rank < (int)TypeITEMRANK.ITEM_RANK.MYSTERY)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 버튼 활성화
    /// </summary>
    private bool IsReadyToEnhance()
    {
        // 착용 대상이 아이템이 없으면
        if (selectItemInfo.IsEmpty())
        {
            // The checks run in order: selection, material, gold, then locks. Any failing check
            // keeps DisplayButton showing the ready-state button.
            return false;
        }

        // 재료갯수가 부족하면
        if (!IsEnoughMaterial())
        {
            return false;
        }

        // 골드가 부족하면
        if (!IsEnoughGold())
        {
            return false;
        }

        // 모든 슬롯을 잠궜으면.
        if (IsAllSlotLock())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true when the locked count reaches the count allowed for the rank: MYSTERY 1, ELITE
    /// 2, HEROIC 3. For example, an ELITE item with one lock gives 1 &gt;= 2, which is false;
    /// locking both gives 2 &gt;= 2, which is true, and the start is blocked. For any other rank
    /// the limit stays 0, so this returns true even with no locks.
    /// </summary>
    private bool IsAllSlotLock()
    {
        // 착용 대상이 아이템이 없으면
        if (selectItemInfo.IsEmpty())
        {
            // With no selection this reports false; IsReadyToEnhance has already returned false
            // for that case.
            return false;
        }

        int curallLockSlotCount = 0;
        int enAllLockSlotCount = 0;

        // The Equipment table row is the item's table id, as in the cost and material lookups.
        int itemUniqueKey = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemInfo.itemUniqueKey).uniqueID;

        TypeITEMRANK.ITEM_RANK itemRank = (TypeITEMRANK.ITEM_RANK)ClientTableDataBaseDefine.Equipment.GetintColumn(itemUniqueKey, FieldEquipment.FIELD.ItemRank);
        if (itemRank == TypeITEMRANK.ITEM_RANK.MYSTERY)
        {
            enAllLockSlotCount = 1;
        }
        else if (itemRank == TypeITEMRANK.ITEM_RANK.ELITE)
        {
            enAllLockSlotCount = 2;
        }
        else if (itemRank == TypeITEMRANK.ITEM_RANK.HEROIC)
        {
            enAllLockSlotCount = 3;
        }

        for (int i = 0; i < 3; i++)
        {
            if (slotState[i] == AdventureRemodelingLockType.FLAG.LOCK)
            {
                curallLockSlotCount++;
            }
        }

        // 모든 슬롯을 잠궜느냐?
        if (curallLockSlotCount >= enAllLockSlotCount)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 골드가 충분한가?
    /// </summary>
    private bool IsEnoughGold()
    {
        // 골드가 부족하면
        if (AccountDataManager.gold < GetRemodelingCost())
        {
            // Gold is compared with GetRemodelingCost, which is 0 with no selection, so with no
            // selection this check passes for any non-negative gold.
            return false;
        }

        return true;
    }

    /// <summary>
    /// 재료가 충분한가?
    /// </summary>
    private bool IsEnoughMaterial()
    {
        // 착용 대상이 아이템이 없으면
        if (selectItemInfo.IsEmpty())
        {
            return false;
        }

        // Uses the same rank and lock-count lookup as GetRemodelingCost, so locking a slot can
        // change both the material item and the count required.
        int itemUniqueKey = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemInfo.itemUniqueKey).uniqueID;
        TypeITEMRANK.ITEM_RANK rank = (TypeITEMRANK.ITEM_RANK)ClientTableDataBaseDefine.Equipment.GetintColumn(itemUniqueKey, FieldEquipment.FIELD.ItemRank);
        int lockCount = GetLockSlotCount();
        // The row is chosen by rank and lock count; for example, an ELITE item with one lock reads
        // the ELITE, one-lock row.
        int convertUID = ClientTableDataBaseDefine.Convert_Random_Option.GetUIDByItemRankAndLockSlotCount(rank, lockCount);
        // 교체 아이템
        int materialConvertID = ClientTableDataBaseDefine.Convert_Random_Option.GetintColumn(convertUID, FieldConvertRandomOption.FIELD.Convert_Item_ID);
        // 필요 재료 아이템 갯수
        int need_item_num = ClientTableDataBaseDefine.Convert_Random_Option.GetintColumn(convertUID, FieldConvertRandomOption.FIELD.item_num);
        // 재료 아이템(교체) 갯수
        int currentCount = ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(materialConvertID);

        // 재료갯수가 부족하면
        if (currentCount < need_item_num)
        {
            // For example, 3 owned and 5 needed fails here, while 5 owned and 5 needed passes.
            return false;
        }

        return true;
    }

    /// <summary>
    /// 선택된 아이템 인가?
    /// </summary>
    private bool IsSelectedItem(RemodelingItemInfo _itemInfo)
    {
        // Both keys must match, so the same item key under a different owner counts as a different
        // entry.
        if (selectItemInfo.itemUniqueKey != _itemInfo.itemUniqueKey)
        {
            return false;
        }

        if (selectItemInfo.ownerHeroUniqueKey != _itemInfo.ownerHeroUniqueKey)
        {
            return false;
        }

        return true;
    }

    private bool IsSelectedItem(EquipmentSlot _item)
    {
        // Same test, applied to the keys DisplayItemList wrote onto the slot.
        if (selectItemInfo.itemUniqueKey != _item.uniqueKey)
        {
            return false;
        }

        if (selectItemInfo.ownerHeroUniqueKey != _item.OwnerHeroUniqueKey)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 잠긴 슬롯의 갯수
    /// </summary>
    private int GetLockSlotCount()
    {
        // Yields 0 to 3. Hidden slots are forced to UNLOCK by DisplayOptionSlot, so after a
        // refresh they never add to this count.
        int lockCount = 0;
        for (int i = 0; i < 3; i++)
        {
            if (this.slotState[i] == AdventureRemodelingLockType.FLAG.LOCK)
            {
                lockCount++;
            }
        }
        return lockCount;
    }

    /// <summary>
    /// 재구성 비용 구하기
    /// </summary>
    private int GetRemodelingCost()
    {
        // Returns 0 with no selection, and DisplayButton shows that 0 as the cost.
        if (selectItemInfo.IsEmpty())
        {
            return 0;
        }

        // The local named itemUniqueKey holds the table id (uniqueID) from ItemDataManager, not
        // the instance key.
        int itemUniqueKey = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemInfo.itemUniqueKey).uniqueID;
        TypeITEMRANK.ITEM_RANK rank = (TypeITEMRANK.ITEM_RANK)ClientTableDataBaseDefine.Equipment.GetintColumn(itemUniqueKey, FieldEquipment.FIELD.ItemRank);
        int lockCount = GetLockSlotCount();
        int convertUID = ClientTableDataBaseDefine.Convert_Random_Option.GetUIDByItemRankAndLockSlotCount(rank, lockCount);

        // Gold column of the row chosen by rank and lock count.
        return ClientTableDataBaseDefine.Convert_Random_Option.GetintColumn(convertUID, FieldConvertRandomOption.FIELD.Gold);
    }

    /// <summary>
    /// Refresh All
    /// </summary>
    public override void RefreshAll()
    {
        // DisplayOptionSlot runs before DisplayMaterial and DisplayButton because it can unlock
        // hidden slots, which changes the lock count those two use for their table row.
        base.RefreshAll();

        this.DisplaySelectItem();
        this.DisplayOptionSlot();
        this.DisplayMaterial();
        this.DisplayItemList();
        this.DisplayButton();
    }

    /// <summary>
    /// 선택아이템 보여주기
    /// </summary>
    private void DisplaySelectItem()
    {
        if (selectItemInfo.IsEmpty())
        {
            selectItemIcon.Display(0, false);
            selectItemName.text = string.Empty;
            return;
        }

        int itemUniqueKey = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemInfo.itemUniqueKey).uniqueID;

        // 이름
        string itemName = ClientTableDataBaseDefine.Equipment.GetStringColumn(itemUniqueKey, FieldEquipment.FIELD.Eqp_Name, false);
        selectItemName.text = Localization.Get(itemName);

        // 이름 색상
        UnityEngine.Color color = UnityEngine.Color.white;
        // White is the starting value passed by ref to GetEquipmentRankColor before it is applied
        // to the name label.
        ClientGameDefine.GetEquipmentRankColor(itemUniqueKey, ref color);
        selectItemName.color = color;

        // 아이템 아이콘
        selectItemIcon.Display(itemUniqueKey, false);
        selectItemIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// 랜덤 옵션 정보 보여주기
    /// </summary>
    private void DisplayOptionSlot()
    {
        // 착용 대상이 아이템이 없으면
        if (selectItemInfo.IsEmpty())
        {
            for (int i = 0; i < 3; i++)
            {
                optionSlot[i].gameObject.SetActive(false);
            }
            return;
        }

        // 등급에 따라 보여줄 슬롯 갯수
        byte itemRank = (byte)ClientTableDataBaseDefine.Equipment.GetintColumn(ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemInfo.itemUniqueKey).uniqueID, FieldEquipment.FIELD.ItemRank);
        int optionSlotCount = 0;
        if (itemRank == 4)
        {
            optionSlotCount = 1;
        }
        else if (itemRank == 5)
        {
            optionSlotCount = 2;
        }
        else if (itemRank == 6)
        {
            optionSlotCount = 3;
        }

        // 옵션 힝목에 대한 아이템 능력치 출력.
        for (int i = 0; i < 3; i++)
        {
            // Slots above the count are hidden and unlocked, so a lock left from a higher-rank item
            // is neither shown nor counted nor sent; their labels are still written.
            if (optionSlotCount > i)
            {
                optionSlot[i].gameObject.SetActive(true);
            }
            else
            {
                optionSlot[i].gameObject.SetActive(false);
                slotState[i] = AdventureRemodelingLockType.FLAG.UNLOCK;
                lockSprite[i].spriteName = "Lobby_icon_unlock";
                lockMask[i].gameObject.SetActive(false);
            }

            // Stat names and values are written for all three slots, shown or not, from the
            // selection's copied random options.
            TypeSTATUS.STATUS statusType = (TypeSTATUS.STATUS)selectItemInfo.randomType[i];

            optionLabel[i].text = ClientGameDefine.GetItemStatString(statusType);
            optionValueLabel[i].text = this.selectItemInfo.randomValue[i].ToString();
        }
    }

    /// <summary>
    /// 재료 보여주기
    /// </summary>
    private void DisplayMaterial()
    {
        // 착용 대상이 아이템이 없으면
        if (selectItemInfo.IsEmpty())
        {
            materialItemIcon.Display(0, false);
            materialCountLabel.text = string.Empty;

            return;
        }

        int itemUniqueKey = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemInfo.itemUniqueKey).uniqueID;
        TypeITEMRANK.ITEM_RANK rank = (TypeITEMRANK.ITEM_RANK)ClientTableDataBaseDefine.Equipment.GetintColumn(itemUniqueKey, FieldEquipment.FIELD.ItemRank);
        int lockCount = GetLockSlotCount();
        int convertUID = ClientTableDataBaseDefine.Convert_Random_Option.GetUIDByItemRankAndLockSlotCount(rank, lockCount);

        int materialConvertID = ClientTableDataBaseDefine.Convert_Random_Option.GetintColumn(convertUID, FieldConvertRandomOption.FIELD.Convert_Item_ID);
        // 필요 재료 아이템 갯수
        int need_item_num = ClientTableDataBaseDefine.Convert_Random_Option.GetintColumn(convertUID, FieldConvertRandomOption.FIELD.item_num);
        // 재료 아이템(교체) 갯수
        int currentCount = ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(materialConvertID);

        // Shown as owned/needed; for example, 3 owned and 5 needed shows 3/5, drawn in red by the
        // check below.
        materialCountLabel.text = currentCount.ToString() + "/" + need_item_num.ToString();

        if (IsEnoughMaterial())
        {
            materialCountLabel.color = UnityEngine.Color.white;
        }
        else
        {
            materialCountLabel.color = UnityEngine.Color.red;
        }

        // The icon shows the material item id from the chosen table row, so it can change as slots
        // are locked.
        materialItemIcon.Display(materialConvertID, false);
        materialItemIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// 재련 가능한 장비 아이템 보여주기
    /// </summary>
    private void DisplayItemList()
    {
        // itemList is refilled with new objects, so an earlier selection object is no longer among
        // its elements after this.
        this.itemList.Clear();
        this.GetRemodelingItemList(ref itemList);
        int count = this.itemList.Count;

        // The scroll list is built again whenever the item count changes: rows are added for a
        // longer list, or all hidden for a shorter one, before the loop below shows the first count.
        if (this.dynamicScrollList.items.Count == 0 || this.dynamicScrollList.itemCount != count)
        {
            this.dynamicScrollList.InitScrollList(count, count);
        }

        // The loop stops at the first index past the rows the scroll list has created.
        for (int i = 0; i < count; ++i)
        {
            if (i >= this.dynamicScrollList.items.Count)
            {
                break;
            }

            this.dynamicScrollList.items[i].SetActive(true);

            EquipmentSlot slotScript = this.dynamicScrollList.items[i].GetComponent<EquipmentSlot>();
            // A row without an EquipmentSlot stays active but is not filled.
            if (slotScript == null)
            {
                continue;
            }

            if (i < count)
            {
                slotScript.Display(ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(this.itemList[i].itemUniqueKey).uniqueID, false);
                // uniqueKey and OwnerHeroUniqueKey on the slot are what OnClickInventoryItem reads
                // back to find the item.
                slotScript.uniqueKey = this.itemList[i].itemUniqueKey;

                int itemID = 0;
                ISingletonDontDestroy<ItemDataManager>.Instance.GetItemID(slotScript.uniqueKey, ref itemID);
                slotScript.uniqueID = itemID;

                slotScript.OwnerHeroUniqueKey = this.itemList[i].ownerHeroUniqueKey;

                // The handler is bound by its string name, so renaming OnClickInventoryItem breaks
                // the click. The row's GameObject is passed as its single parameter.
                EventDelegate eventDelegate = new EventDelegate(this, "OnClickInventoryItem");
                eventDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(slotScript.gameObject, typeof(GameObject));
                EventDelegate.Add(slotScript.itemButton.onClick, eventDelegate);
            }

            // The check mark follows selectItemInfo, compared by both item key and owner key.
            if (this.IsSelectedItem(this.itemList[i]) == true)
            {
                slotScript.SetChecked(true, InventoryItemSlot.ItemCheckType.Checked);
            }
            else
            {
                slotScript.SetChecked(false, InventoryItemSlot.ItemCheckType.None);
            }
        }

        // The grid and scroll view are reset only after every row is filled, so the layout matches
        // the new row count.
        this.dynamicScrollList.GetComponent<UIGrid>().Reposition();
        this.uiScrollView.ResetPosition();
    }

    /// <summary>
    /// 아이템 정렬
    /// </summary>
    private void SortItemList(ref List<RemodelingItemInfo> _list)
    {
        // Only the Rare order type sorts. For any other order the list keeps its build order: hero
        // equipment first, then inventory.
        ClientGameDefine.ItemOrederType order = this.sortPopupList.ItemOrderType;
        bool isHighToLow = this.sortPopupList.IsHighToLow;

        // 등급
        if (order == ClientGameDefine.ItemOrederType.Rare)
        {
            if (isHighToLow == false)
            {
                // OrderBy is stable, so items of equal rank keep their build order; the sorted
                // list replaces the caller's list through ref.
                _list = _list.OrderBy(item => item.rank).ToList();
            }
            else
            {
                _list = _list.OrderByDescending(item => item.rank).ToList();
            }
        }
    }

    /// <summary>
    /// 재구성 가능한 아이템 리스트 얻기
    /// </summary>
    private void GetRemodelingItemList(ref List<RemodelingItemInfo> _list)
    {
        // Hero-equipped items are added before inventory items, and both sources pass through
        // IsEnableRemodelingItem.
        this.GetRemodelingItemListFromHeroEquipItem(ref _list);
        this.GetRemodelingItemListFromInventoryItem(ref _list);

        SortItemList(ref _list);
    }
    private void GetRemodelingItemListFromHeroEquipItem(ref List<RemodelingItemInfo> _list)
    {
        // Every owned unit is scanned, and each of its six equipment keys is checked, with 0
        // meaning an empty slot.
        Dictionary<long, ServerStat> UnitInfo = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetList();

        foreach (KeyValuePair<long, ServerStat> _heroPair in UnitInfo)
        {
            ServerStat heroInfo = _heroPair.Value;

            // 착용된 아이템들.
            for (int i = 0; i < 6; i++)
            {
                if (heroInfo.equipmentUniqueKey[i] == 0)
                {
                    continue;
                }

                ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(heroInfo.equipmentUniqueKey[i]);

                if (itemInfo == null)
                {
                    continue;
                }

                // The filter uses the table id, so only armour at MYSTERY rank or above is kept.
                if (!IsEnableRemodelingItem(itemInfo.uniqueID))
                {
                    continue;
                }

                RemodelingItemInfo remodelingItemInfo = new RemodelingItemInfo();
                // The hero's key is stored as the owner, which later selects the hero form of the
                // request packet.
                remodelingItemInfo.ownerHeroUniqueKey = heroInfo.uniqueKey;
                remodelingItemInfo.itemUniqueKey = heroInfo.equipmentUniqueKey[i];
                // The item is looked up again by its key; its uniqueID gives the rank and its random
                // stats are copied.
                ItemDataManager.ItemInfo gotItemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(remodelingItemInfo.itemUniqueKey);
                TypeITEMRANK.ITEM_RANK rank = (TypeITEMRANK.ITEM_RANK)ClientTableDataBaseDefine.Equipment.GetintColumn(gotItemInfo.uniqueID, FieldEquipment.FIELD.ItemRank);
                remodelingItemInfo.rank = rank;
                for (int j = 0; j < 3; j++)
                {
                    remodelingItemInfo.randomType[j] = gotItemInfo.randomType[j];
                    remodelingItemInfo.randomValue[j] = gotItemInfo.randomValue[j];
                }
                _list.Add(remodelingItemInfo);
            }
        }
    }
    private void GetRemodelingItemListFromInventoryItem(ref List<RemodelingItemInfo> _list)
    {
        // displayEles_ is refreshed through UpdateDisplayElement before its count is read.
        ISingletonDontDestroy<ItemDataManager>.Instance.UpdateDisplayElement();
        int count = ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_.Count;
        for (int i = 0; i < count; ++i)
        {
            ItemDataManager.ItemInfo info = ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_[i];
            if (info == null)
            {
                continue;
            }
            if (!IsEnableRemodelingItem(info.uniqueID))
            {
                continue;
            }

            RemodelingItemInfo remodelingItemInfo = new RemodelingItemInfo();
            // Owner 0 marks an inventory item; IsSelectedItem and SendRemodeling both depend on
            // that.
            remodelingItemInfo.ownerHeroUniqueKey = 0;
            remodelingItemInfo.itemUniqueKey = info.uniqueKey;
            TypeITEMRANK.ITEM_RANK rank = (TypeITEMRANK.ITEM_RANK)ClientTableDataBaseDefine.Equipment.GetintColumn(info.uniqueID, FieldEquipment.FIELD.ItemRank);
            remodelingItemInfo.rank = rank;
            for (int j = 0; j < 3; j++)
            {
                remodelingItemInfo.randomType[j] = info.randomType[j];
                remodelingItemInfo.randomValue[j] = info.randomValue[j];
            }
            _list.Add(remodelingItemInfo);
        }
    }

    /// <summary>
    /// 인벤토리 아이템 선택
    /// </summary>
    private void SetSelectItemInfo(long _uniqueKey, long _ownerHeroUniqueKey)
    {
        // GetItem returns the list element itself, so the selection shares that object with
        // itemList.
        selectItemInfo = GetItem(_uniqueKey, _ownerHeroUniqueKey);
    }

    /// <summary>
    /// 시작 버튼 출력
    /// </summary>
    private void DisplayButton()
    {
        // The two button objects are swapped rather than disabled, so exactly one of them is
        // active after this.
        if (IsReadyToEnhance() == false)
        {
            this.readyStateButton.SetActive(true);
            this.startStateButton.SetActive(false);
        }
        else
        {
            this.readyStateButton.SetActive(false);
            this.startStateButton.SetActive(true);
        }

        // The cost is shown even when the button is not ready, and it is 0 with no selection.
        this.costLabel.text = GetRemodelingCost().ToString();

        if (IsEnoughGold())
        {
            this.costLabel.color = Color.white;
        }
        else
        {
            this.costLabel.color = Color.red;
        }
    }

    /// <summary>
    /// 옵션 슬롯 선택.
    /// </summary>
    public void OnClickFirstOptionSlot()
    {
        // Three parameterless entry points for the UI buttons, one for each option slot index 0, 1
        // and 2.
        this.OnClickOptionSlot(0);
    }
    public void OnClickSecondOptionSlot()
    {
        this.OnClickOptionSlot(1);
    }
    public void OnClickThirdOptionSlot()
    {
        this.OnClickOptionSlot(2);
    }
    private void OnClickOptionSlot(int _slotIndex)
    {
        if (selectItemInfo.IsEmpty())
        {
            return;
        }

        // Indexes of 3 or more are ignored. The lock is toggled without checking whether the slot
        // is currently shown.
        if(_slotIndex >= 3)
        {
            return;
        }

        // The flag, sprite and mask flip together. The RefreshAll that follows redraws cost and
        // material, because the lock count selects their table row.
        if (slotState[_slotIndex] == AdventureRemodelingLockType.FLAG.UNLOCK)
        {
            slotState[_slotIndex] = AdventureRemodelingLockType.FLAG.LOCK;
            lockSprite[_slotIndex].spriteName = "Lobby_icon_lock";
            lockMask[_slotIndex].gameObject.SetActive(true);
        }
        else
        {
            slotState[_slotIndex] = AdventureRemodelingLockType.FLAG.UNLOCK;
            lockSprite[_slotIndex].spriteName = "Lobby_icon_unlock";
            lockMask[_slotIndex].gameObject.SetActive(false);
        }
        RefreshAll();
    }

    /// <summary>
    /// 옵션 재구성 시작.
    /// </summary>
    public void OnClickRemodeling()
    {
        this.StartRemodeling();
    }
    private void StartRemodeling()
    {
        // In client-only mode nothing is sent, matching Awake, which registers no reply handler in
        // that mode.
        if (ClientGlobalDefine.clientOnly == true)
        {
            return;
        }

        this.SendRemodeling();
    }

    /// <summary>
    /// 아이템 가져오기
    /// </summary>
    private RemodelingItemInfo GetItem(long _uniqueKey, long _ownerHeroUniqueKey)
    {
        // Linear search by item key and owner key; returns the element object itself, or null when
        // no element matches.
        int count = this.itemList.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_uniqueKey != this.itemList[i].itemUniqueKey)
            {
                continue;
            }

            if (_ownerHeroUniqueKey != this.itemList[i].ownerHeroUniqueKey)
            {
                continue;
            }

            return this.itemList[i];
        }

        return null;
    }

    /// <summary>
    /// UI 클릭 이벤트
    /// </summary>
    public void OnClickInventoryItem(GameObject _itemGameObject)
    {
        if (_itemGameObject == null)
        {
            return;
        }

        EquipmentSlot slotScript = _itemGameObject.GetComponent<EquipmentSlot>();
        if (slotScript == null)
        {
            return;
        }

        // Clicking the selected item clears the selection and all locks. Picking another item
        // keeps the current lock flags, except for slots the new item's rank hides, which
        // DisplayOptionSlot unlocks.
        if (IsSelectedItem(slotScript) == true)
        {
            this.CancelSelect();
        }
        else
        {
            this.SetSelectItemInfo(slotScript.uniqueKey, slotScript.OwnerHeroUniqueKey);
        }

        this.RefreshAll();
    }

    /// <summary>
    /// NetInit
    /// </summary>
    private void NetInit()
    {
        // RecvRemodeling handles packet id 350, while SendRemodeling builds packet id 349.
        Net.Instance.AddNetworkFunction(350, new _NetworkFunction(this.RecvRemodeling));
    }

    /// <summary>
    /// SendRemodeling
    /// </summary>
    public void SendRemodeling()
    {
        // A wait indicator is shown before sending; RecvRemodeling hides it first, even when the
        // packet is null.
        ISingletonDontDestroy<Main>.Instance.ShowWait();

        PacketSend packetSend = Net.Instance.GetPacketSend(349);

        sbyte isUnit = 0;       // 아이템에 대한 처리인지 유닛에 대한 처리인지 구분용
        long heroUniqueKey = this.selectItemInfo.ownerHeroUniqueKey;    // 유닛이 장착한 아이템인 경우.
        long itemUniqueKey = this.selectItemInfo.itemUniqueKey;         // 일반적으로 유닛한테 장착하지 않은 장비 아이템.

        // With an owner, the layout is isUnit 0, hero key, then item key; without one it is isUnit
        // 1, then item key. Both forms then carry the ushort lock count and three sbyte flags in
        // slot order.
        if (heroUniqueKey != 0)
        {
            isUnit = 0;
            packetSend.Add(ref isUnit);
            packetSend.Add(ref heroUniqueKey);
            packetSend.Add(ref itemUniqueKey);
        }
        else
        {
            isUnit = 1;
            packetSend.Add(ref isUnit);
            packetSend.Add(ref itemUniqueKey);
        }
        // 락상태.
        ushort allLockCount = (ushort)GetLockSlotCount();

        packetSend.Add(ref allLockCount);

        for (int i = 0; i < 3; i++)
        {
            // Each FLAG is cast to sbyte, so hidden slots, forced to UNLOCK by DisplayOptionSlot,
            // are sent unlocked.
            sbyte slotOption = (sbyte)slotState[i];

            packetSend.Add(ref slotOption);
        }

        Net.Instance.SendPacket(packetSend);
    }

    /// <summary>
    /// RecvRemodeling
    /// </summary>
    private bool RecvRemodeling(PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();

        if (packet == null)
        {
            return false;
        }

        sbyte result = 0;
        // The first sbyte is the result code. Codes 1 to 7 each show a warning popup with their
        // own message key, and any other non-zero value shows nothing.
        packet.parse(ref result);

        // 성공
        if (result == 0)
        {
            // Result 0 means success: the list is rebuilt with the new stats, the selection looked
            // up again in it and the screen redrawn.
            this.DisplayItemList();
            this.SetSelectItemInfo(this.selectItemInfo.itemUniqueKey, this.selectItemInfo.ownerHeroUniqueKey);
            this.RefreshAll();
        }
        // 실패 - 값이 이상한 옵션이 전달
        else if (result == 1)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Invalid_Value"), null, null, null);
        }
        // 실패 - 잠금 불가능 슬롯이 왔음을 전달 합나다.
        else if (result == 2)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Invalid_Slot"), null, null, null);
        }
        // 실패 - 재료의 갯수 보유갯수가 부족
        else if (result == 3)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_NotEnoughMaterial"), null, null, null);
        }
        // 실패 - 돈 부족
        else if (result == 4)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("MSG_GOLD_SHORTAGE"), null, null, null);
        }
        // 실패 - 모든 옵션 잠금을 하지 않음.
        else if (result == 5)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Invalid_LockSlot"), null, null, null);
        }
        // 실패 - 재료에 대한 정보를 찾을 수 없음.
        else if (result == 6)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Invalid_LockOption"), null, null, null);
        }
        // 실패 - 알수 없는 에러.
        else if (result == 7)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_unknown_error"), null, null, null);
        }

        // Returns true for any non-null packet, whatever the result code.
        return true;
    }
}
