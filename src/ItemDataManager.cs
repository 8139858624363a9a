/*
 * Holds the client's copy of the player's equipment inventory, keyed by each item's 64-bit unique
 * key, and wraps the network requests that change it. Item data arrives through the static
 * RecvItemList, RecvInsertItemInfo and RecvDeleteItemInfo handlers, which parse packets and call
 * SetItem or RemoveItem on the singleton instance. SetItem looks up the equip type in the
 * Equipment table and then creates a new ItemInfo or replaces the stored one. Adding or removing
 * an item this way, and mounting or unmounting one, recounts the unmounted items that
 * slot-capacity checks compare against. Most Send...Req methods store the caller's callback in a
 * field, register the matching Recv handler and send; when ClientGlobalDefine.clientOnly is set,
 * they run a local Test... method instead. UpdateDisplayElement and UpdateFilterDisplayElement
 * rebuild displayEles_ from the unmounted items, and ConfimationItems clears their changed flags.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A persistent singleton: the static packet handlers reach it through
/// ISingletonDontDestroy&lt;ItemDataManager&gt;.Instance, so they always update whichever instance
/// is current.
/// </summary>
public class ItemDataManager : ISingletonDontDestroy<ItemDataManager>
{
#region Field

    /// <summary>
    /// Number of stored items whose equipHeroUniqueKey is 0. UpdateUsedSlot recomputes it from
    /// scratch rather than adjusting it, so it also stays right after an entry is replaced.
    /// </summary>
    private int _usedSlotCount;

    // 지금 얼마만큼의 슬롯이 사용되서 추가 요청할 것인가 id
    private int equipSlotCount_;
    /// <summary>
    /// Within this class, only TestRecvInventoryExpantion writes these two counts, through the
    /// properties. GetCurrentSlotCount does not read them.
    /// </summary>
    private int materialSlotCount_;

    /// <summary>
    /// Row id into the Inven_Slot_Expansion table. The value 0 means no row, and
    /// GetCurrentSlotCount then returns 90.
    /// </summary>
    private int _currentSlotCountID;

    /// <summary>
    /// Each Send...Req method stores its callback here before sending, and the matching Recv or
    /// Test method calls it later. A second request made before the first reply arrives overwrites
    /// the field, so that reply goes to the newer callback.
    /// </summary>
    private ItemDataManager.invenItemEnchantCallFunc invenItemEnchantCall_;
    private ItemDataManager.EquipmentStickingCallFunc equipStickingCall_;
    private ItemDataManager.EquipmentStripCallFunc equipStripCall_;
    private ItemDataManager.ItemEnchantLVUPCallFunc heroItemEnchantCall_;
    private ItemDataManager.ItemSellCallFunc itemSellCall_;
    private ItemDataManager.mainEquipRankUpCallFunc mainEquipPromotionCall_;
    private ItemDataManager.invenExpansionCallFunc invenExpansionCallFunc_;
    /// <summary>
    /// In the client-only path, SendItemCombineReq calls this directly right after the test method.
    /// In the network path, RecvItemCombine calls it only on success.
    /// </summary>
    private ClientGameDefine.CallFunc combineCallFunc;

    public Queue<ItemDataManager.DropItem> tempStageClearRewardItems = new Queue<ItemDataManager.DropItem>(); // 전투 연출 때문에 보상 아이템을 임시로 저장함
    public int battleClearRewardGold { get; set; }      // 스테이지 클리어 시 보상으로 받은 금액을 저장

    /// <summary>
    /// The authoritative store: item unique key maps to ItemInfo. SetItem, RemoveItem and the mount
    /// methods keep _usedSlotCount in step with it, but code that assigns the dictionary directly
    /// does not.
    /// </summary>
    private Dictionary<long, ItemDataManager.ItemInfo> elements_ = new Dictionary<long, ItemDataManager.ItemInfo>();
    /// <summary>
    /// Filled only by the two display-update methods, and it holds references to the same ItemInfo
    /// objects as elements_. An entry that is later replaced or removed in elements_ stays here
    /// until the next rebuild.
    /// </summary>
    public List<ItemDataManager.ItemInfo> displayEles_ = new List<ItemDataManager.ItemInfo>();

#endregion

#region Properties

    public int EquipSlotCount
    {
        get { return equipSlotCount_; }
        set { equipSlotCount_ = value; }
    }

    public int MaterialSlotCount
    {
        get { return materialSlotCount_; }
        set { materialSlotCount_ = value; }
    }

    public int CurrentSlotCountID
    {
        get { return _currentSlotCountID; }
        set { _currentSlotCountID = value; }
    }

#endregion

#region Item Slot Management

    /// <summary>
    /// Reads the SLOT_COUNT column of the current expansion row. With no row selected (id 0), the
    /// capacity is 90.
    /// </summary>
    public int GetCurrentSlotCount()
    {
        if (_currentSlotCountID == 0)
        {
            return 90;
        }

        return ClientTableDataBaseDefine.Inven_Slot_Expansion.GetintColumn(CurrentSlotCountID, FieldInvenSlotExpansion.FIELD.SLOT_COUNT);
    }

    /// <summary>
    /// True only while capacity is strictly greater than the number of unmounted items. For
    /// example, capacity 90 with 89 used gives true, and 90 used gives false. Mounted items do not
    /// take up a slot here.
    /// </summary>
    public bool IsAddSlotCount()
    {
        int slotCount = GetCurrentSlotCount();
        if (slotCount <= GetUsedSlotCount())
        {
            return false;
        }

        return true;
    }

#endregion

#region Item List Info

    /// <summary>
    /// Appends to the caller's list without clearing it first, so calling twice duplicates entries.
    /// The items come in dictionary enumeration order, the list holds the live stored objects, and
    /// the result is always true.
    /// </summary>
    public bool GetItemList(ref List<ItemDataManager.ItemInfo> refList)
    {
        foreach (KeyValuePair<long, ItemDataManager.ItemInfo> pair in elements_)
        {
            refList.Add(pair.Value);
        }
        return true;
    }

    /// <summary>
    /// Copies the stored fields into the caller's object, so later edits to itemInfo do not touch
    /// the store. itemInfo must already be an instance, because Copy is called on it. When the key
    /// is missing, it returns false and leaves itemInfo unchanged.
    /// </summary>
    public bool GetItemInfo(long uniqueKey, ref ItemDataManager.ItemInfo itemInfo)
    {
        if (!elements_.ContainsKey(uniqueKey))
        {
            return false;
        }
        itemInfo.Copy(elements_[uniqueKey]);
        return true;
    }

    /// <summary>
    /// Unlike the ref overload, this returns the stored object itself, so changes made through it
    /// change the inventory directly. It returns null for an unknown key.
    /// </summary>
    public ItemDataManager.ItemInfo GetItemInfo(long uniqueKey)
    {
        if (!elements_.ContainsKey(uniqueKey))
        {
            return null;
        }
        return elements_[uniqueKey];
    }

    /// <summary>
    /// Appends every stored item, mounted or not, whose table id equals uniqueID. Several copies of
    /// one equipment id can exist under different keys. It always returns true, even when nothing
    /// matched.
    /// </summary>
    public bool GetItemInfoList(int uniqueID, ref List<ItemDataManager.ItemInfo> infoList)
    {
        foreach (KeyValuePair<long, ItemDataManager.ItemInfo> pair in elements_)
        {
            if (pair.Value.uniqueID == uniqueID)
            {
                infoList.Add(pair.Value);
            }
        }
        return true;
    }

#endregion Item List Info

#region Item Detail Info

    /// <summary>
    /// Writes itemID only when the key exists. On false, the caller's value is left as it was.
    /// </summary>
    public bool GetItemID(long uniqueKey, ref int itemID)
    {
        if (!elements_.ContainsKey(uniqueKey))
        {
            return false;
        }
        itemID = elements_[uniqueKey].uniqueID;
        return true;
    }

    /// <summary>
    /// Returns the key of the first item with this table id in dictionary enumeration order, which
    /// need not be insertion order. It returns -1 when no item matches.
    /// </summary>
    public long GetItemUniqueKey(int uniqueID)
    {
        foreach (KeyValuePair<long, ItemDataManager.ItemInfo> pair in elements_)
        {
            if (pair.Value.uniqueID == uniqueID)
            {
                return pair.Value.uniqueKey;
            }
        }
        return -1;
    }

    /// <summary>
    /// Counts items of one equip type, including items mounted on heroes, which GetUsedSlotCount
    /// leaves out. The default argument Max is treated as "no category" and always yields 0.
    /// </summary>
    public int GetItemSlotCount(TypeEQUIPTYPE.EQUIP_TYPE category = TypeEQUIPTYPE.EQUIP_TYPE.Max)
    {
        if (category == TypeEQUIPTYPE.EQUIP_TYPE.Max)
        {
            return 0;
        }

        int slotCount = 0;
        foreach (KeyValuePair<long, ItemDataManager.ItemInfo> pair in elements_)
        {
            if (pair.Value.type == category)
            {
                ++slotCount;
            }
        }
        return slotCount;
    }

    /// <summary>
    /// Sets lv only for a known key. On false, the caller's value is left unchanged.
    /// </summary>
    public bool GetItemLevel(long uniqueKey, ref int lv)
    {
        if (!elements_.ContainsKey(uniqueKey))
        {
            return false;
        }
        lv = elements_[uniqueKey].level;
        return true;
    }

    /// <summary>
    /// Same pattern as GetItemLevel: exp is written only when the key exists.
    /// </summary>
    public bool GetItemExp(long uniqueKey, ref int exp)
    {
        if (!elements_.ContainsKey(uniqueKey))
        {
            return false;
        }
        exp = elements_[uniqueKey].exp;
        return true;
    }

#endregion Item Detail Info

#region Item Manage

    /// <summary>
    /// Builds a fresh ItemInfo for a key that SetItem has found absent, stores it and recounts used
    /// slots. The caller's changed flag is kept as given.
    /// </summary>
    private void CreateItem(long uniqueKey, int uniqueID, TypeEQUIPTYPE.EQUIP_TYPE category, int exp, int lv, bool changed, byte craftingCount, byte[] randomTypes = null, short[] randomValues = null)
    {
        ItemDataManager.ItemInfo info = new ItemDataManager.ItemInfo();
        info.uniqueKey = uniqueKey;
        info.uniqueID = uniqueID;
        info.type = category;
        info.exp = exp;
        info.level = lv;
        info.changed = changed;
        info.craftingCount = craftingCount;
        // The level cap grows by 4 per crafting count. For example, craftingCount 2 gives 30 + 8 =
        // 38, and the byte maximum 255 gives 1050.
        info.limitLevel = 30u + 4u * craftingCount;

        // Random options are copied only for ACCESSORY items with non-null randomTypes; every
        // other case zeroes all three. When copying, both arrays need at least three entries, and
        // randomValues must not be null. The values go element by element into the new arrays, so
        // the caller's arrays are not shared.
        for (int i = 0; i < 3; ++i)
        {
            if (info.type == TypeEQUIPTYPE.EQUIP_TYPE.ACCESSORY && randomTypes != null)
            {
                info.randomType[i] = randomTypes[i];
                info.randomValue[i] = randomValues[i];
            }
            else
            {
                info.randomType[i] = 0;
                info.randomValue[i] = 0;
            }
        }

        // The indexer adds or overwrites. UpdateUsedSlot must run afterwards because a new
        // unmounted item takes a slot.
        elements_[uniqueKey] = info;
        UpdateUsedSlot();
    }

    /// <summary>
    /// Replaces an existing entry with a freshly built ItemInfo and returns false when the key is
    /// missing. The new object keeps the stored equipHeroUniqueKey, so an item mounted on a hero
    /// stays mounted.
    /// </summary>
    private bool CheckChangedElement(long uniqueKey, int uniqueID, TypeEQUIPTYPE.EQUIP_TYPE category, int exp, int lv, byte craftingCount, byte[] randomTypes = null, short[] randomValues = null)
    {
        if (!elements_.ContainsKey(uniqueKey))
        {
            return false;
        }

        ItemDataManager.ItemInfo info = new ItemDataManager.ItemInfo();
        info.uniqueKey = uniqueKey;
        info.uniqueID = uniqueID;
        info.exp = exp;
        info.level = lv;
        info.type = category;
        info.equipHeroUniqueKey = elements_[uniqueKey].equipHeroUniqueKey;
        info.craftingCount = craftingCount;
        info.limitLevel = 30u + 4u * craftingCount;

        for (int i = 0; i < 3; ++i)
        {
            if (info.type == TypeEQUIPTYPE.EQUIP_TYPE.ACCESSORY && randomTypes != null)
            {
                info.randomType[i] = randomTypes[i];
                info.randomValue[i] = randomValues[i];
            }
            else
            {
                info.randomType[i] = 0;
                info.randomValue[i] = 0;
            }
        }

        // The changed flag is derived rather than taken from the caller. It is set only when the
        // equipment id or its equip type differs from the stored entry, so an exp or level update
        // alone clears a previous changed flag.
        if (elements_[uniqueKey].uniqueID != uniqueID || elements_[uniqueKey].type != category)
        {
            info.changed = true;
        }
        else
        {
            info.changed = false;
        }

        elements_[uniqueKey] = info;
        UpdateUsedSlot();
        return true;
    }

    /// <summary>
    /// Forwards the fields of info to SetItem. info.type, equipHeroUniqueKey and limitLevel are not
    /// passed: SetItem recomputes the type from the table, and limitLevel is rebuilt from
    /// craftingCount.
    /// </summary>
    public bool SetItemCount(long uniqueKey, ItemDataManager.ItemInfo info)
    {
        return SetItem(uniqueKey, info.uniqueID, info.exp, info.level, info.changed, info.craftingCount, info.randomType, info.randomValue);
    }

    /// <summary>
    /// Returns false without touching anything when uniqueID is not in the Equipment table.
    /// Otherwise it always returns true. The changed argument matters only when the key is new;
    /// updates compute their own flag in CheckChangedElement.
    /// </summary>
    public bool SetItem(long uniqueKey, int uniqueID, int exp, int lv, bool changed = true, byte craftingCount = 0, byte[] randomTypes = null, short[] randomValues = null)
    {
        if (!ClientTableDataBaseDefine.Equipment.Check(uniqueID))
        {
            return false;
        }

        // The table column holds the equip type as an int and is cast to the enum. An item's type
        // therefore always comes from its equipment id, never from the packet.
        TypeEQUIPTYPE.EQUIP_TYPE equipType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(uniqueID, FieldEquipment.FIELD.EQUIP_TYPE);
        if (!elements_.ContainsKey(uniqueKey))
        {
            CreateItem(uniqueKey, uniqueID, equipType, exp, lv, changed, craftingCount, randomTypes, randomValues);
            return true;
        }

        // The key is known to exist at this point, so CheckChangedElement cannot return false, and
        // its result is not needed.
        CheckChangedElement(uniqueKey, uniqueID, equipType, exp, lv, craftingCount, randomTypes, randomValues);
        return true;
    }

    // 캐릭터 아이템 제거
    public bool RemoveItem(long uniqueKey)
    {
        // An unknown key returns false and leaves the slot count untouched. A removed item still
        // referenced from displayEles_ stays there until that list is rebuilt.
        if (!elements_.ContainsKey(uniqueKey))
        {
            return false;
        }
        elements_.Remove(uniqueKey);
        UpdateUsedSlot();
        return true;
    }

    // 캐릭터에서 해제 아이템 마운트
    public void UnMountItem(long uniqueKey)
    {
        // An equipHeroUniqueKey of 0 marks an unmounted item: UpdateUsedSlot counts it again, and
        // the display lists include it on their next rebuild.
        if (!elements_.ContainsKey(uniqueKey))
        {
            return;
        }
        elements_[uniqueKey].equipHeroUniqueKey = 0;
        UpdateUsedSlot();
    }

    // 캐릭터에 아이템 장착
    public void MountItem(long uniqueKey, long heroUniqueKey)
    {
        // Overwrites any previous hero key without checking it. Unknown item keys are ignored
        // silently, so items must be loaded before they can be mounted.
        if (!elements_.ContainsKey(uniqueKey))
        {
            return;
        }
        elements_[uniqueKey].equipHeroUniqueKey = heroUniqueKey;
        UpdateUsedSlot();
    }

    /// <summary>
    /// Walks every item and counts those not mounted on a hero. For example, 5 stored items with 2
    /// mounted leaves _usedSlotCount at 3. The cost grows with inventory size on every call.
    /// </summary>
    private void UpdateUsedSlot()
    {
        _usedSlotCount = 0;
        Dictionary<long, ItemDataManager.ItemInfo>.Enumerator iter = elements_.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value.equipHeroUniqueKey == 0)
            {
                ++_usedSlotCount;
            }
        }
    }

#endregion

#region Client Only

    /// <summary>
    /// Rebuilds displayEles_ from the unmounted items only. Changed items are inserted at the front
    /// and the rest appended at the back, so new or altered items show first. Because each changed
    /// item goes to index 0, they end up in reverse enumeration order. For example, enumeration
    /// A(changed), B, C(changed) yields [C, A, B].
    /// </summary>
    public void UpdateDisplayElement()
    {
        displayEles_.Clear();
        foreach (KeyValuePair<long, ItemDataManager.ItemInfo> pair in elements_)
        {
            ItemDataManager.ItemInfo element = pair.Value;

            if (element.equipHeroUniqueKey != 0)
            {
                continue;
            }

            if (element.changed)
            {
                element.changed = true;
                displayEles_.Insert(0, element);
            }
            else
            {
                element.changed = false;
                displayEles_.Insert(displayEles_.Count, element);
            }
        }
    }

    /// <summary>
    /// A filtered variant of UpdateDisplayElement: it keeps only unmounted items matching itemInfo
    /// on the chosen field, with the same front/back ordering by changed flag.
    /// </summary>
    public void UpdateFilterDisplayElement(FilterType type, ItemInfo itemInfo)
    {
        // A null reference item returns before the list is cleared, so displayEles_ keeps its
        // previous contents.
        if (itemInfo == null)
        {
            return;
        }

        displayEles_.Clear();

        foreach (KeyValuePair<long, ItemDataManager.ItemInfo> pair in elements_)
        {
            ItemDataManager.ItemInfo element = pair.Value;

            if (element.equipHeroUniqueKey != 0)
            {
                continue;
            }

            // FilterType_None, or any value without a case, matches every unmounted item.
            switch (type)
            {
                case ItemDataManager.FilterType.FilterType_UID:
                    if (itemInfo.uniqueID != element.uniqueID)
                    {
                        continue;
                    }
                    break;
                case ItemDataManager.FilterType.FilterType_Rank:
                    // Rank is read from the Equipment table's RANK column for both items'
                    // equipment ids, so two different ids of the same rank both pass.
                    if (itemInfo.GetGrade() != element.GetGrade())
                    {
                        continue;
                    }
                    break;
                case ItemDataManager.FilterType.FilterType_Level:
                    if (itemInfo.level != element.level)
                    {
                        continue;
                    }
                    break;
            }

            if (element.changed)
            {
                element.changed = true;
                displayEles_.Insert(0, element);
            }
            else
            {
                element.changed = false;
                displayEles_.Insert(displayEles_.Count, element);
            }
        }
    }

    /// <summary>
    /// Clears the changed flag on every stored item and on every listed one.
    /// </summary>
    public void ConfimationItems()
    {
        foreach (KeyValuePair<long, ItemDataManager.ItemInfo> pair in elements_)
        {
            pair.Value.changed = false;
        }
        // The second loop matters because displayEles_ can still hold objects that are no longer
        // in elements_. CheckChangedElement replaces entries with new objects, and RemoveItem
        // drops keys without touching this list.
        for (int i = 0, iCount = displayEles_.Count; i < iCount; ++i)
        {
            displayEles_[i].changed = false;
        }
    }

#endregion

#region Item Slot Management

    /// <summary>
    /// Returns the cached count from the last UpdateUsedSlot call; it does not recount.
    /// </summary>
    public int GetUsedSlotCount()
    {
        return _usedSlotCount;
    }

    /// <summary>
    /// Capacity minus unmounted items. This can go negative when more unmounted items are held than
    /// the current capacity, for example 95 items against the default 90 gives -5.
    /// </summary>
    public int GetLeftSlotCount()
    {
        return GetCurrentSlotCount() - GetUsedSlotCount();
    }

#endregion

#region Utility

    /// <summary>
    /// Empties the item store and lists when the singleton object is destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        ClearData();
    }

    /// <summary>
    /// Empties the item dictionary, the pending reward queue and the display list. The slot-size
    /// fields and the reward gold property are not reset here.
    /// </summary>
    public void ClearData()
    {
        elements_.Clear();
        tempStageClearRewardItems.Clear();
        displayEles_.Clear();
    }

    /// <summary>
    /// Marks items as mounted from the hero list held by AcquiredUnitList. Every nonzero key in a
    /// hero's equipmentUniqueKey array is mounted to that hero's key. MountItem skips keys not yet
    /// in elements_, so this must run after the item list has been received. Each mount recounts
    /// used slots.
    /// </summary>
    public void AwakeEquipmentItemSetting()
    {
        Dictionary<long, ServerStat> list = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetList();
        Dictionary<long, ServerStat>.Enumerator iter = list.GetEnumerator();
        while (iter.MoveNext())
        {
            for (int i = 0; i < iter.Current.Value.equipmentUniqueKey.Length; ++i)
            {
                if (iter.Current.Value.equipmentUniqueKey[i] != 0)
                {
                    MountItem(iter.Current.Value.equipmentUniqueKey[i], iter.Current.Key);
                }
            }
        }
    }

#endregion

#region Network

    /// <summary>
    /// Reads one slice of the full item list. The layout is a short result code, a byte last-slice
    /// flag, a short item count, then that many item records in ProcessItemInfoPacket's format. On
    /// failure, the result code's enum name is shown as the message and nothing is parsed further.
    /// </summary>
    public static bool RecvItemList(ClientNetwork.PacketRecv packet)
    {
        short result = 0;
        packet.parse<short>(ref result);
        if (result != (short)EN_MESSAGE_FLAG.FLAG.SM_RESPONSE_SUCCEED)
        {
            // 실패메시지 처리
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)result).ToString(), false);
            return false;
        }

        byte bLastSliceng = 0;
        short sItemCount = 0;
        packet.parse<byte>(ref bLastSliceng);
        packet.parse<short>(ref sItemCount);

        // A zero or negative count reads no records.
        if (sItemCount > 0)
        {
            for (int i = 0; i < sItemCount; ++i)
            {
                ProcessItemInfoPacket(packet);
            }
        }

        // Only the slice flagged 1 hides the wait indicator and clears the pending
        // SM_GAME_REQUEST_DATA acknowledgement. Any other value re-shows the indicator while more
        // slices are expected.
        if (bLastSliceng == 1)
        {
            ISingletonDontDestroy<Main>.Instance.HideWait();
            if (AccountDataManager.ackChecker.Contains((int)_SM_GameServer_Request_ID.SM_GAME_REQUEST_DATA))
            {
                AccountDataManager.ackChecker.Remove((int)_SM_GameServer_Request_ID.SM_GAME_REQUEST_DATA);
            }
        }
        else
        {
            ISingletonDontDestroy<Main>.Instance.ShowWait();
        }
        return true;
    }

    /// <summary>
    /// Adds or updates one item. After the short result code, it reads a single record with the
    /// same layout as one entry of RecvItemList.
    /// </summary>
    public static bool RecvInsertItemInfo(ClientNetwork.PacketRecv packet)
    {
        short result = 0;
        packet.parse<short>(ref result);
        if (result != (short)EN_MESSAGE_FLAG.FLAG.SM_RESPONSE_SUCCEED)
        {
            // 실패메시지 처리
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)result).ToString(), false);
            return false;
        }
        ProcessItemInfoPacket(packet);
        return true;
    }

    /// <summary>
    /// After a successful result code, it reads one long item key and removes that item. An unknown
    /// key is ignored, but the handler still returns true.
    /// </summary>
    public static bool RecvDeleteItemInfo(ClientNetwork.PacketRecv packet)
    {
        short result = 0;
        packet.parse<short>(ref result);
        if (result != (short)EN_MESSAGE_FLAG.FLAG.SM_RESPONSE_SUCCEED)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)result).ToString(), false);
            return false;
        }

        long key = 0;
        packet.parse<long>(ref key);
        ISingletonDontDestroy<ItemDataManager>.Instance.RemoveItem(key);
        return true;
    }

    /// <summary>
    /// Parses one item record in this fixed order: long key, ushort equipment id, byte change flag,
    /// byte crafting count, int exp, short random-option count, then three pairs of (byte type,
    /// short value). Each field must be read even if unused, so the packet stays aligned for the
    /// next record.
    /// </summary>
    public static void ProcessItemInfoPacket(ClientNetwork.PacketRecv packet)
    {
        long itemUniqueKey = 0;
        ushort uItemID = 0;                 // 아이템 ID
        byte bChange = 0;                   // 0 : 아니다 1: 변경
        byte bycrafingCount = 0;            // 증가 횟수
        int iItemExp = 0;                   // 아이템 Exp
        short sRandomActive = 0;            // 랜덤 옵션 적용 개수
        byte[] bRandomType = new byte[3];   // 랜덤 옵션 적용 타입
        short[] sRandomValue = new short[3];// 랜덤 옵션 증가 수치값
        packet.parse<long>(ref itemUniqueKey);
        packet.parse<ushort>(ref uItemID);
        packet.parse<byte>(ref bChange);
        packet.parse<byte>(ref bycrafingCount);
        packet.parse<int>(ref iItemExp);
        packet.parse<short>(ref sRandomActive);
        // Type and value are interleaved per option in the packet, so they are read in pairs
        // rather than as two separate arrays.
        for (int j = 0; j < 3; ++j)
        {
            packet.parse<byte>(ref bRandomType[j]);
            packet.parse<short>(ref sRandomValue[j]);
        }
        // Goes through SetItem, so a record whose equipment id is not in the Equipment table is
        // consumed from the packet but not stored. New items are created with changed set to true.
        ISingletonDontDestroy<ItemDataManager>.Instance.SetItem(itemUniqueKey, uItemID, iItemExp, bChange, true, bycrafingCount, bRandomType, sRandomValue);
    }

    /// <summary>
    /// The client-only branch indexes elements_ by slotNumber widened to a long key and throws
    /// KeyNotFoundException when no item has that key. It then removes the materials and sets the
    /// item through TestRecvInventoryItemEnchant.
    /// </summary>
    public bool SendInventoryItemEnchantReq(      // 인벤토리 아이템 강화 요청. (재료 아이템 사용)
        int itemUniqueKey,
        int itemUID,
        ushort slotNumber,
        ushort materialItemCount,
        ushort[] materialItemID,
        ushort[] materialItemSlotNumber,
        ItemDataManager.invenItemEnchantCallFunc callFunc)
    {
        invenItemEnchantCall_ = callFunc;

        if (ClientGlobalDefine.clientOnly)
        {
            TestRecvInventoryItemEnchant(
                itemUniqueKey,
                itemUID,
                slotNumber,
                materialItemCount,
                materialItemID,
                materialItemSlotNumber,
                999999,
                (ushort)(elements_[slotNumber].level + 1),
                (ushort)(0));
            return true;
        }

        Net.Instance.AddNetworkFunction(243, new _NetworkFunction(RecvInventoryItemEnchant));

        ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(242);

        ISingletonDontDestroy<Main>.Instance.ShowWait();
        return true;
    }

    /// <summary>
    /// The wait indicator is hidden first, so every exit, including failures, clears it. A nonzero
    /// byte result is a failure; NOT_MONEY gets the gold-shortage message, and other codes show
    /// their enum name.
    /// </summary>
    public bool RecvInventoryItemEnchant(ClientNetwork.PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null)
        {
            return false;
        }

        byte bResult = 0;
        packet.parse<byte>(ref bResult);
        if (bResult != 0)
        {
            if ((_SM_REP_INVENTORY_ITEM_ENCHANT.SM_REP_INVENTORY_ITEM_ENCHANT)bResult == _SM_REP_INVENTORY_ITEM_ENCHANT.SM_REP_INVENTORY_ITEM_ENCHANT.NOT_MONEY)
            {
                ClientGameDefine.MsgNotify("MSG_GOLD_SHORTAGE", true);
            }
            else
            {
                ClientGameDefine.MsgNotify(((_SM_REP_INVENTORY_ITEM_ENCHANT.SM_REP_INVENTORY_ITEM_ENCHANT)bResult).ToString(), false);
            }
            return false;
        }

        // The success layout is a long item key followed by four ushorts: slot number, item id,
        // level and exp, in that order.
        long itemUniqueKey = 0;
        ushort sloutNumber = 0;
        ushort itemID = 0;
        ushort level = 0;
        ushort exp = 0;
        packet.parse<long>(ref itemUniqueKey);
        packet.parse<ushort>(ref sloutNumber);
        packet.parse<ushort>(ref itemID);
        packet.parse<ushort>(ref level);
        packet.parse<ushort>(ref exp);

        // The item key is narrowed to int for this callback type, so keys outside the int range
        // lose their upper bits.
        invenItemEnchantCall_((int)itemUniqueKey, sloutNumber, itemID, level, exp);
        return true;
    }

    /// <summary>
    /// Sends the hero key, item key and hero slot. unloadItemUniqueKey is used only by the
    /// client-only path; in the network path, the item to unload comes back in the reply. This
    /// method does not change the mount state in elements_ itself.
    /// </summary>
    public bool SendHeroEquipmentStickingReq(    // 캐릭터 장비 장착 요청
     long heroUniqueKey,
     long itemUniqueKey,
     byte heroSlotNumber,
     long unloadItemUniqueKey,
     ItemDataManager.EquipmentStickingCallFunc stickingCallFunc)
    {
        equipStickingCall_ = stickingCallFunc;

        if (ClientGlobalDefine.clientOnly)
        {
            TestRecvHeroEquipmentSticking(heroUniqueKey, itemUniqueKey, heroSlotNumber, unloadItemUniqueKey);
            return true;
        }

        // The reply handler is registered before the packet goes out, so the response has a
        // receiver when it arrives.
        Net.Instance.AddNetworkFunction(75, new _NetworkFunction(RecvHeroEquipmentSticking));

        ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(74);
        packetSend.Add<long>(ref heroUniqueKey);
        packetSend.Add<long>(ref itemUniqueKey);
        packetSend.Add<byte>(ref heroSlotNumber);
        Net.Instance.SendPacket(packetSend);

        ISingletonDontDestroy<Main>.Instance.ShowWait();
        return true;
    }

    /// <summary>
    /// The success layout is long hero key, long item key, byte hero slot and long key of the item
    /// taken off; all four are passed to the stored callback.
    /// </summary>
    public bool RecvHeroEquipmentSticking(ClientNetwork.PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null)
        {
            return false;
        }

        short nResult = 0;
        packet.parse<short>(ref nResult);
        if (nResult != (short)EN_MESSAGE_FLAG.FLAG.SM_RESPONSE_SUCCEED)
        {
            // 실패메시지 처리
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)nResult).ToString(), false);
            return false;
        }

        long hero_unique_key = 0;
        long item_unique_key = 0;
        byte hero_slot_number = 0;
        long unload_item_unique_key = 0;
        packet.parse<long>(ref hero_unique_key);
        packet.parse<long>(ref item_unique_key);
        packet.parse<byte>(ref hero_slot_number);
        packet.parse<long>(ref unload_item_unique_key);

        equipStickingCall_(hero_unique_key, item_unique_key, hero_slot_number, unload_item_unique_key);
        return true;
    }

    /// <summary>
    /// Sends the hero key and item key. In the client-only branch, every path ends by calling
    /// TestRecvHeroEquipmentStrip with the request's own keys.
    /// </summary>
    public bool SendHeroEquipmentStripReq(       // 캐릭터 장비 장착 해제
      long heroUniqueKey,
      long itemUniqueKey,
      ItemDataManager.EquipmentStripCallFunc callFunc)
    {
        equipStripCall_ = callFunc;

        if (ClientGlobalDefine.clientOnly)
        {
            int i = 0;
            ServerStat stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(heroUniqueKey);

            for (i = 0; i < displayEles_.Count; ++i)
            {
                if (elements_.ContainsKey(i))
                {
                    continue;
                }

                TestRecvHeroEquipmentStrip(heroUniqueKey, itemUniqueKey);
                return true;
            }

            TestRecvHeroEquipmentStrip(heroUniqueKey, itemUniqueKey);
            return true;
        }

        Net.Instance.AddNetworkFunction(77, new _NetworkFunction(RecvHeroEquipmentStrip));

        ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(76);
        packetSend.Add<long>(ref heroUniqueKey);
        packetSend.Add<long>(ref itemUniqueKey);
        Net.Instance.SendPacket(packetSend);

        ISingletonDontDestroy<Main>.Instance.ShowWait();
        return true;
    }

    /// <summary>
    /// The success layout is long hero key then long item key, forwarded unchanged to the stored
    /// callback. Mount state in elements_ is not changed here.
    /// </summary>
    public bool RecvHeroEquipmentStrip(ClientNetwork.PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null)
        {
            return false;
        }

        short nResult = 0;
        packet.parse<short>(ref nResult);
        if (nResult != (short)EN_MESSAGE_FLAG.FLAG.SM_RESPONSE_SUCCEED)
        {
            // 실패메시지 처리
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)nResult).ToString(), false);
            return false;
        }

        long hero_unique_key = 0;
        long item_unique_key = 0;
        packet.parse<long>(ref hero_unique_key);
        packet.parse<long>(ref item_unique_key);

        equipStripCall_(hero_unique_key, item_unique_key);
        return true;
    }

    /// <summary>
    /// Request layout: long item key, short material count, then that many long material keys. The
    /// client-only branch indexes elements_ directly and throws KeyNotFoundException if the item
    /// key is missing.
    /// </summary>
    public bool SendItemEnchantLVUPReq(           // 장비 아이템 레벨업 요청. (재료 아이템 사용)
      long itemUniqueKey,
      ushort materialItemCount,
      long[] materialItemKey,
      ItemDataManager.ItemEnchantLVUPCallFunc callFunc)
    {
        heroItemEnchantCall_ = callFunc;

        if (ClientGlobalDefine.clientOnly)
        {
            TestRecvItemEnchantLVUP(elements_[itemUniqueKey], materialItemCount, materialItemKey, callFunc);
            return true;
        }

        Net.Instance.AddNetworkFunction(63, new _NetworkFunction(RecvItemEnchantLVUP));

        ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(62);
        packetSend.Add<long>(ref itemUniqueKey);

        // The count is narrowed to short for the packet. The loop reads materialItemKey[0] through
        // [count-1], so the array must have at least materialItemCount entries.
        short materialCount = (short)materialItemCount;
        packetSend.Add<short>(ref materialCount);

        for (int i = 0; i < materialItemCount; ++i)
        {
            packetSend.Add<long>(ref materialItemKey[i]);
        }

        Net.Instance.SendPacket(packetSend);
        ISingletonDontDestroy<Main>.Instance.ShowWait();
        return true;
    }

    /// <summary>
    /// The success layout is long item key, byte level and int exp, so the reported level is
    /// limited to 0..255.
    /// </summary>
    public bool RecvItemEnchantLVUP(ClientNetwork.PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null)
        {
            return false;
        }

        short nResult = 0;
        packet.parse<short>(ref nResult);
        if (nResult != (short)EN_MESSAGE_FLAG.FLAG.SM_RESPONSE_SUCCEED)
        {
            // 실패메시지 처리
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)nResult).ToString(), false);
            return false;
        }

        long itemUniqueKey = 0;
        byte itemLV = 0;
        int itemEXP = 0;
        packet.parse<long>(ref itemUniqueKey);
        packet.parse<byte>(ref itemLV);
        packet.parse<int>(ref itemEXP);

        // Level and exp are updated in place on the stored object. UpdateUsedSlot is not needed
        // because mount state is unchanged. For an unknown key, nothing is stored, the callback is
        // skipped and the result is false.
        if (elements_.ContainsKey(itemUniqueKey))
        {
            elements_[itemUniqueKey].level = itemLV;
            elements_[itemUniqueKey].exp = itemEXP;
            heroItemEnchantCall_(itemUniqueKey, itemLV, itemEXP);
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// In client-only mode, the items are removed at once and the callback runs before returning.
    /// The network path removes nothing locally and does not show the wait indicator.
    /// </summary>
    public bool SendItemSellReq(ref List<long> lstUniqueKeys, ItemDataManager.ItemSellCallFunc callFunc)   // 아이템 판매 
    {
        itemSellCall_ = callFunc;

        if (ClientGlobalDefine.clientOnly)
        {
            for (int i = 0, iCount = lstUniqueKeys.Count; i < iCount; ++i)
            {
                RemoveItem(lstUniqueKeys[i]);
            }
            callFunc();
            return true;
        }

        Net.Instance.AddNetworkFunction(34, new _NetworkFunction(RecvItemSell));

        ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(33);
        // The item count is sent as one byte; Convert.ToByte throws OverflowException for more
        // than 255 keys.
        byte bCount = Convert.ToByte(lstUniqueKeys.Count);

        packetSend.Add<byte>(ref bCount);

        long wItemUniqueKey = 0;
        for (int i = 0, iCount = lstUniqueKeys.Count; i < iCount; ++i)
        {
            wItemUniqueKey = lstUniqueKeys[i];
            packetSend.Add<long>(ref wItemUniqueKey);
        }

        Net.Instance.SendPacket(packetSend);
        return true;
    }

    /// <summary>
    /// On success, it only invokes the sell callback when one is set; this handler neither parses
    /// keys nor removes items.
    /// </summary>
    public bool RecvItemSell(ClientNetwork.PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null)
        {
            return false;
        }

        short nResult = 0;
        packet.parse<short>(ref nResult);

        if (nResult != (short)EN_MESSAGE_FLAG.FLAG.SM_RESPONSE_SUCCEED)
        {
            // 실패메시지 처리
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)nResult).ToString(), false);
            return false;
        }

        if (itemSellCall_ != null)
        {
            itemSellCall_();
        }
        return true;
    }

    /// <summary>
    /// Same request layout as SendItemEnchantLVUPReq: long key, short count, long material keys.
    /// The callback is optional here, and RecvMainEquipRankUp checks it for null.
    /// </summary>
    public bool SendMainEquipRankUpReq(           // 장비 아이템 승급 요청. (재료 아이템 사용)
     long itemUniqueKey,
     ushort materialItemCount,
     long[] materialItemKey,
     ItemDataManager.mainEquipRankUpCallFunc callFunc = null)
    {
        mainEquipPromotionCall_ = callFunc;

        if (ClientGlobalDefine.clientOnly)
        {
            TestRecvItemRankUp(elements_[itemUniqueKey], materialItemCount, materialItemKey, callFunc);
            return true;
        }

        Net.Instance.AddNetworkFunction(67, new _NetworkFunction(RecvMainEquipRankUp));

        ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(66);
        packetSend.Add<long>(ref itemUniqueKey);

        short materialCount = (short)materialItemCount;
        packetSend.Add<short>(ref materialCount);

        for (int i = 0; i < materialItemCount; ++i)
        {
            packetSend.Add<long>(ref materialItemKey[i]);
        }

        Net.Instance.SendPacket(packetSend);
        ISingletonDontDestroy<Main>.Instance.ShowWait();
        return true;
    }

    /// <summary>
    /// The success layout is a long item key and a short new equipment id. An item key unknown to
    /// this client gives false, with no change and no callback.
    /// </summary>
    public bool RecvMainEquipRankUp(ClientNetwork.PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null)
        {
            return false;
        }

        short nResult = 0;
        packet.parse<short>(ref nResult);
        if (nResult != (short)EN_MESSAGE_FLAG.FLAG.SM_RESPONSE_SUCCEED)
        {
            // 실패메시지 처리
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)nResult).ToString(), false);
            return false;
        }

        long itemUniqueKey = 0;
        short itemUID = 0;
        packet.parse<long>(ref itemUniqueKey);
        packet.parse<short>(ref itemUID);

        if (elements_.ContainsKey(itemUniqueKey))
        {
            // The replacement is built from a cleared ItemInfo, so SetItem receives exp 0, level
            // 1, crafting count 0 and zero random options. CheckChangedElement keeps the hero
            // mount and sets changed when the id or type differs. For example, a level-20 item
            // promoted to a new id comes back at level 1 with changed true. If the new id is
            // missing from the Equipment table, SetItem leaves the old entry as it is, but the
            // callback still runs.
            ItemDataManager.ItemInfo info = new ItemDataManager.ItemInfo();
            info.Clear();
            info.uniqueKey = itemUniqueKey;
            info.uniqueID = itemUID;

            ISingletonDontDestroy<ItemDataManager>.Instance.SetItemCount(itemUniqueKey, info);
            if (mainEquipPromotionCall_ != null)
            {
                mainEquipPromotionCall_(itemUniqueKey);
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    public bool SendInventoryExpansionReq(InventoryType.FLAG flag, ItemDataManager.invenExpansionCallFunc callFunc)    // 인벤토리 공간 확장 요청.
    {

        return true;
    }

    public bool RecvInventoryExpansion(ClientNetwork.PacketRecv packet)
    {
        return true;
    }

    /// <summary>
    /// Request layout: ushort result id, ushort material count, then count pairs of (ushort
    /// material id, long material key). Both arrays must have at least materialCount entries.
    /// </summary>
    public bool SendItemCombineReq(ushort resultID, ushort materialCount, ushort[] materialIDs, long[] materialIndexes, ClientGameDefine.CallFunc func)
    {
        combineCallFunc = func;

        if (ClientGlobalDefine.clientOnly)
        {
            TestSendItemCombineReq(resultID, materialCount, materialIDs, materialIndexes);
            combineCallFunc();
            return true;
        }

        Net.Instance.AddNetworkFunction(271, new _NetworkFunction(RecvItemCombine));

        ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(270);
        packetSend.Add<ushort>(ref resultID);
        packetSend.Add<ushort>(ref materialCount);

        for (int i = 0; i < materialCount; ++i)
        {
            packetSend.Add<ushort>(ref materialIDs[i]);
            packetSend.Add<long>(ref materialIndexes[i]);
        }

        Net.Instance.SendPacket(packetSend);
        ISingletonDontDestroy<Main>.Instance.ShowWait();

        return true;
    }

    /// <summary>
    /// A nonzero sbyte result is a failure: gold shortage, too few materials and a bad recipe id
    /// each have their own message key, and any other code shows its enum name. Success only calls
    /// the combine callback; inventory changes are left to other handlers.
    /// </summary>
    public bool RecvItemCombine(ClientNetwork.PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null)
        {
            return false;
        }

        sbyte result = -1;
        packet.parse<sbyte>(ref result);
        if (result != 0)
        {
            switch ((_SM_REP_ITEM_COMBINE.SM_REP_ITEM_COMBINE)result)
            {
                case _SM_REP_ITEM_COMBINE.SM_REP_ITEM_COMBINE.NOT_GOLD:                     // 골드 부족.
                    ClientGameDefine.MsgNotify("MSG_GOLD_SHORTAGE", true);
                    break;
                case _SM_REP_ITEM_COMBINE.SM_REP_ITEM_COMBINE.NOT_MATERIALL_ITEM_VALUE:     // 재료 아이템 개수 부족
                    ClientGameDefine.MsgNotify("msg_ItemCombine_NeedIncredientItem", true);
                    break;
                case _SM_REP_ITEM_COMBINE.SM_REP_ITEM_COMBINE.NOT_ITEMID:                   // 처방아이템UID 오류
                    ClientGameDefine.MsgNotify("Combine_msg_SelectFomula", true);
                    break;
                default:
                    ClientGameDefine.MsgNotify(((_SM_REP_ITEM_COMBINE.SM_REP_ITEM_COMBINE)result).ToString(), false);
                    break;
            }
            return false;
        }

        if (combineCallFunc != null)
        {
            combineCallFunc();
        }

        return true;
    }

#endregion

#region Network Test Code

    private void TestSendItemCombineReq(ushort resultID, ushort materialCount, ushort[] materialIDs, long[] materialIndexes)
    {
        
    }

    /// <summary>
    /// Callback type for the sticking reply: hero key, equipped item key, hero slot and the key of
    /// the item taken off.
    /// </summary>
    public delegate void EquipmentStickingCallFunc(long heroUniqueKey, long itemUniqueKey, byte heroSlotNumber, long unloadItemUniqueKey);
    /// <summary>
    /// Client-only path: passes the request arguments straight to the stored callback with no
    /// packet and no change to elements_.
    /// </summary>
    public bool TestRecvHeroEquipmentSticking(long heroUniqueKey, long itemUniqueKey, byte heroSlotNumber, long unloadItemUniqueKey)
    {
        equipStickingCall_(heroUniqueKey, itemUniqueKey, heroSlotNumber, unloadItemUniqueKey);
        return true;
    }

    /// <summary>
    /// Callback type for the strip reply, carrying the hero key and the removed item key.
    /// </summary>
    public delegate void EquipmentStripCallFunc(long heroUniqueKey, long itemUniqueKey);
    /// <summary>
    /// Client-only path for stripping: forwards both keys to the stored callback and changes
    /// nothing in elements_.
    /// </summary>
    public bool TestRecvHeroEquipmentStrip(long heroUniqueKey, long itemUniqueKey)
    {
        equipStripCall_(heroUniqueKey, itemUniqueKey);
        return true;
    }

    public bool TestRecvHeroInventoryItemEnchant(
        long heroUniqueKey,
        long itemUniqueKey,
        ushort materialItemCount,
        ushort[] materialItemUID,
        ushort[] materialItemSlotNumber,
        int accountMoney,
        ushort itemEnchantLevel,
        ushort itemEnchantExp)
    {

        return true;
    }

    /// <summary>
    /// Client-only enchant: removes each material by its slot number used as the item key, then
    /// stores the target under slotNumber with no crafting count and no random options, and reports
    /// through the stored callback. Because SetItem is used, an item id missing from the Equipment
    /// table leaves the target unchanged.
    /// </summary>
    public bool TestRecvInventoryItemEnchant(
        int itemUniqueKey,
        int itemID,
        ushort slotNumber,
        ushort materialItemCount,
        ushort[] materialItemID,
        ushort[] materialItemSlotNumber,
        int accountMoney,
        ushort itemEnchantLevel,
        ushort itemEnchantExp)
    {
        for (int i = 0; i < materialItemCount; ++i)
        {
            ISingletonDontDestroy<ItemDataManager>.Instance.RemoveItem(materialItemSlotNumber[i]);
        }

        ISingletonDontDestroy<ItemDataManager>.Instance.SetItem(slotNumber, itemID, itemEnchantExp, itemEnchantLevel, true, 0, null, null);
        invenItemEnchantCall_(itemUniqueKey, itemID, slotNumber, itemEnchantLevel, itemEnchantExp);
        return true;
    }

    /// <summary>
    /// FLAG.EQUIP_INVEN updates the equipment slot count; every other flag updates the material
    /// slot count.
    /// </summary>
    public bool TestRecvInventoryExpantion(InventoryType.FLAG flag, int itemSlotCount)
    {
        if (flag == InventoryType.FLAG.EQUIP_INVEN)
        {
            EquipSlotCount = itemSlotCount;
        }
        else
        {
            MaterialSlotCount = itemSlotCount;
        }

        return true;
    }

    /// <summary>
    /// Client-only level-up: removes the materials, then writes fixed level and exp values on the
    /// target. If the target key was among the removed materials, the passed info object itself is
    /// stored again under its key. In either case, the stored callback gets the resulting level and
    /// exp.
    /// </summary>
    public bool TestRecvItemEnchantLVUP(
        ItemDataManager.ItemInfo info,
        ushort materialItemCount,
        long[] materialItemKey,
        ItemDataManager.ItemEnchantLVUPCallFunc callFunc)
    {
        for (int i = 0; i < materialItemCount; ++i)
        {
            RemoveItem(materialItemKey[i]);
        }

        if (elements_.ContainsKey(info.uniqueKey))
        {
            elements_[info.uniqueKey].level = 12;
            elements_[info.uniqueKey].exp = 5;
            heroItemEnchantCall_(info.uniqueKey, elements_[info.uniqueKey].level, elements_[info.uniqueKey].exp);
        }
        else
        {
            elements_[info.uniqueKey] = info;
            heroItemEnchantCall_(info.uniqueKey, elements_[info.uniqueKey].level, elements_[info.uniqueKey].exp);
        }
        return true;
    }

    /// <summary>
    /// Client-only promotion: removes the materials, then sets a fixed equipment id, level 1 and
    /// exp 0 in place. The type is not recomputed from the table, unlike the network path through
    /// SetItem. A missing key stores the passed info object instead.
    /// </summary>
    public bool TestRecvItemRankUp(
       ItemDataManager.ItemInfo info,
       ushort materialItemCount,
       long[] materialItemKey,
       ItemDataManager.mainEquipRankUpCallFunc callFunc)
    {
        for (int i = 0; i < materialItemCount; ++i)
        {
            RemoveItem(materialItemKey[i]);
        }

        // UID 으로 서버 보냈을 시
        if (elements_.ContainsKey(info.uniqueKey))
        {
            elements_[info.uniqueKey].uniqueID = 6;
            elements_[info.uniqueKey].level = 1;
            elements_[info.uniqueKey].exp = 0;
            mainEquipPromotionCall_(info.uniqueKey);
        }
        else
        {
            elements_[info.uniqueKey] = info;
            mainEquipPromotionCall_(info.uniqueKey);
        }
        return true;
    }

#endregion

    /// <summary>
    /// One inventory item. The equipment id indexes the Equipment table for type and rank, and
    /// equipHeroUniqueKey is 0 while the item is unmounted.
    /// </summary>
    public class ItemInfo
    {
        public long uniqueKey;
        public int uniqueID;
        public TypeEQUIPTYPE.EQUIP_TYPE type;
        public int exp;
        public int level;
        public byte craftingCount;
        public long equipHeroUniqueKey;
        public bool changed;
        /// <summary>
        /// CreateItem and CheckChangedElement raise this by 4 per crafting count, and both Copy
        /// overloads never let it fall below 30.
        /// </summary>
        public uint limitLevel = 30; // 기본 강화단계제한.

        public byte[] randomType = new byte[3];
        public short[] randomValue = new short[3];

        /// <summary>
        /// Each instance owns its own three-entry option arrays; Clear only zeroes their contents.
        /// </summary>
        public ItemInfo()
        {
            Clear();
        }

        /// <summary>
        /// Resets to an empty level-1 item of type Max. equipHeroUniqueKey is not touched, so a
        /// reused object keeps its mount state.
        /// </summary>
        public void Clear()
        {
            uniqueKey = 0;
            uniqueID = 0;
            type = TypeEQUIPTYPE.EQUIP_TYPE.Max;
            exp = 0;
            level = 1;
            limitLevel = 30;
            craftingCount = 0;
            changed = false;
            for (int i = 0; i < 3; ++i)
            {
                randomType[i] = 0;
                randomValue[i] = 0;
            }
        }

        /// <summary>
        /// Copies every field, including the mount key. The option arrays are copied element by
        /// element, so the two objects never share arrays.
        /// </summary>
        public void Copy(ItemDataManager.ItemInfo orther)
        {
            uniqueKey = orther.uniqueKey;
            uniqueID = orther.uniqueID;
            type = orther.type;
            exp = orther.exp;
            level = orther.level;
            limitLevel = orther.limitLevel;
            craftingCount = orther.craftingCount;
            equipHeroUniqueKey = orther.equipHeroUniqueKey;

            // Raises a cap below the base. For example, a source limitLevel of 20 becomes 30 here,
            // while 38 is kept.
            if (limitLevel < 30)
            {
                limitLevel = 30;
            }

            changed = orther.changed;
            for (int i = 0; i < 3; ++i)
            {
                randomType[i] = orther.randomType[i];
                randomValue[i] = orther.randomValue[i];
            }
        }

        /// <summary>
        /// Fills this object for the item in one of a hero's equipment slots. An id missing from
        /// the Equipment table clears the object. equipedIndex must be within the hero's
        /// equipmentUniqueKey array, or an IndexOutOfRangeException is thrown.
        /// </summary>
        public void Copy(ServerStat stat, uint equipedIndex, int itemUID)
        {
            if (!ClientTableDataBaseDefine.Equipment.Check(itemUID))
            {
                Clear();
                return;
            }

            uniqueID = itemUID;
            type = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(uniqueID, FieldEquipment.FIELD.EQUIP_TYPE);

            ItemDataManager.ItemInfo itemInfo = null;
            if (stat.equipmentUniqueKey[equipedIndex] != 0)
            {
                itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(stat.equipmentUniqueKey[equipedIndex]);
            }

            // With an empty slot or a key not in the inventory, only the id and type are set. exp,
            // level and the other fields keep whatever values the object already had. uniqueKey
            // and changed are never set by this overload.
            if (itemInfo == null)
            {
                return;
            }

            exp = itemInfo.exp;
            level = itemInfo.level;
            limitLevel = itemInfo.limitLevel;
            craftingCount = itemInfo.craftingCount;
            equipHeroUniqueKey = itemInfo.equipHeroUniqueKey;

            if (limitLevel < 30)
            {
                limitLevel = 30;
            }

            for (int i = 0; i < 3; ++i)
            {
                randomType[i] = itemInfo.randomType[i];
                randomValue[i] = itemInfo.randomValue[i];
            }
        }

        /// <summary>
        /// Reads the RANK column for this item's equipment id; UpdateFilterDisplayElement compares
        /// items by this value.
        /// </summary>
        public int GetGrade()
        {
            return ClientTableDataBaseDefine.Equipment.GetintColumn(uniqueID, FieldEquipment.FIELD.RANK);
        }
    }


    #region Type Define

    /// <summary>
    /// Callback types matching what the corresponding Recv and Test methods pass.
    /// invenItemEnchantCallFunc takes the item key as an int.
    /// </summary>
    public delegate void ItemEnchantLVUPCallFunc(long itemUniqueKey, int itemLV, int itemEXP);
    public delegate void ItemSellCallFunc();
    public delegate void invenExpansionCallFunc(int slotCount);
    public delegate void invenItemEnchantCallFunc(int itemUniqueKey, int itemUID, ushort slotNumber, ushort itemEnchantLevel, ushort itemEnchantExp);
    public delegate void mainEquipRankUpCallFunc(long uniqueKey);

    /// <summary>
    /// A queued reward entry: an item id with its amount. Entries wait in tempStageClearRewardItems
    /// until they are dequeued.
    /// </summary>
    public struct DropItem
    {
        public int itemID;
        public int count;   // 아이템 갯수 근데 장비 아이템은 1로 설정돼어 있음
    }

    /// <summary>
    /// Selects which field UpdateFilterDisplayElement compares. FilterType_None has no case there,
    /// so it applies no filtering.
    /// </summary>
    public enum FilterType
    {
        FilterType_None,
        FilterType_UID,
        FilterType_Rank,
        FilterType_Level,
    }

#endregion
}
