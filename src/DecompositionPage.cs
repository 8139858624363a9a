using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lets the player pick up to selectedSlotCount inventory items and sends them to the server for
/// disassembly.
/// </summary>
public class DecompositionPage : ProfessionSkillBase
{
    private const int selectedSlotCount = 10;
    private const int columCount = 5;

    public UIGrid inventoryItemSlotGrid;                //인벤토리 아이템슬롯 보여질 그리드

    public UIGrid selectedItemSlotGrid;                 //선택한 아이템슬롯 보여질 그리드

    public GameObject emptySlot;

    public GameObject resultItemSlot;                   //분해결과 보여질 슬롯

    public GameObject itemIconPrefab;                   //아이템슬롯 프리팹

    public GameObject readyStateButton;                 //분해 버튼 게임오브젝트
    public GameObject startStateButton;                 //제작 버튼 게임오브젝트

    public DecompositionPopup decompositionPopup;       //분해한 결과를 보여줄 팝업창

    private UIScrollView uiScrollView;
    private DynamicScrollViewList dynamicScrollList;

    private List<ItemDataManager.ItemInfo> sortedItemList = new List<ItemDataManager.ItemInfo>();

    public SortPopupList sortPopupList;

    private List<long> selectList = new List<long>();       //선택된 슬롯 리스트

    protected override void Awake()
    {
        base.Awake();

        // The receive handler is only registered when talking to a server.
        if (!ClientGlobalDefine.clientOnly)
        {
            NetInit();
        }

        uiScrollView = GetComponentInChildren<UIScrollView>();
        dynamicScrollList = GetComponentInChildren<DynamicScrollViewList>();
        Initialize();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // The selection is cleared each time the page is shown, so it never carries over between
        // visits.
        selectList.Clear();
        RefreshAll();
    }

    /// <summary>
    /// 아이템슬롯 초기화 메소드
    /// </summary>
    private void Initialize()
    {
        /// 지정한 선택 슬롯 회수만큼 루프
        /// 선택 슬롯수만큼 아이템슬롯 프리팹을 생성후 아이템슬롯 그리드에 넣는다
        for (int i = 0; i < selectedSlotCount; ++i)
        {
            // Builds the fixed row of selected slots once; clicking one removes that item from the
            // selection.
            GameObject itemSlot = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
            itemSlot.name = "SelectedItem_" + i.ToString();
            itemSlot.transform.parent = selectedItemSlotGrid.transform;
            itemSlot.transform.localPosition = Vector3.zero;
            itemSlot.transform.localScale = Vector3.one;

            MaterialSlot equipmentSlot = itemSlot.GetComponent<MaterialSlot>();
            // A slot without MaterialSlot stays in the grid but gets no click handler.
            if (equipmentSlot == null) continue;

            EventDelegate eventDelegate = new EventDelegate(this, "OnClickMaterialItem");
            eventDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(itemSlot.gameObject, typeof(GameObject));
            EventDelegate.Add(equipmentSlot.itemButton.onClick, eventDelegate);
        }

        selectedItemSlotGrid.Reposition();
    }

    /// <summary>
    /// 지정한 슬롯인덱스의 아이템 ID를 가져오는 메소드
    /// </summary>
    /// <param name="uniqueKey">슬롯 인덱스</param>
    /// <returns>아이템 ID</returns>
    private int GetItemIDBySlotIndex(long uniqueKey)
    {
        int itemID = 0;
        ISingletonDontDestroy<ItemDataManager>.Instance.GetItemID(uniqueKey, ref itemID);

        return itemID;
    }

    /// <summary>
    /// 선택된 슬롯리스트에서 아이템ID가 포함되어있으면 제거하는 메소드
    /// </summary>
    /// <param name="_itemID">검색할 아이템ID</param>
    private void RemoveByItemID(int _itemID)
    {
        int checkItemID;

        // Removes only the first selected entry whose item ID matches, so with duplicates of one
        // item ID the others stay selected.
        for (int i = 0; i < selectList.Count; ++i)
        {
            checkItemID = GetItemIDBySlotIndex(selectList[i]);

            if (_itemID == checkItemID)
            {
                selectList.Remove(selectList[i]);
                break;
            }
        }
    }

    /// <summary>
    /// 모든 항목을 세팅하는 메소드
    /// </summary>
    public override void RefreshAll()
    {
        // Sorting must come first because DisplayItemList indexes sortedItemList.
        SortItemList();
        DisplaySelectedItem();
        DisplayItemList();
        ActiveButton();
    }

    /// <summary>
    /// 아이템 리스트를 소팅하여 리스트로 가지고있는 메소드
    /// </summary>
    private void SortItemList()
    {
        ClientGameDefine.ItemOrederType itemOrderType = sortPopupList.ItemOrderType;
        bool isHighToLow = sortPopupList.IsHighToLow;

        ISingletonDontDestroy<ItemDataManager>.Instance.UpdateDisplayElement();

        sortedItemList.Clear();
        for (int i = 0; i < ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_.Count; i++)
        {
            ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_[i];
            sortedItemList.Add(itemInfo);
        }

        // Only the grade order is applied; any other order keeps the data manager's display order.
        if (itemOrderType == ClientGameDefine.ItemOrederType.Grade)
        {
            if (!isHighToLow)
            {
                sortedItemList = sortedItemList.OrderBy(item => item.GetGrade()).ToList();
            }
            else
            {
                sortedItemList = sortedItemList.OrderByDescending(item => item.GetGrade()).ToList();
            }
        }

    }

    /// <summary>
    /// 분해할 아이템 리스트를 출력시키는 메소드
    /// </summary>
    private void DisplaySelectedItem()
    {
        List<Transform> childList = selectedItemSlotGrid.GetChildList();

        //선택된 슬롯리스트를 루프
        for (int i = 0; i < childList.Count; ++i)
        {
            //지정한 슬롯인덱스의 슬롯에 그리드에서 자식으로 포지셔닝된 오브젝트의 장비 슬롯을 가져온다
            EquipmentSlot equipmentSlot = childList[i].GetComponent<EquipmentSlot>();
            if (equipmentSlot == null) continue;

            //현재까지 갯수가 리스트 카운트보다 더 작다면
            //선택된 아이템이 포함되어있다
            if (i < selectList.Count)
            {
                //지정한 슬롯에 선택된 리스트에서 아이템ID를 가져온다
                int itemID = GetItemIDBySlotIndex(selectList[i]);
                equipmentSlot.Display(itemID, false);
                equipmentSlot.SetChecked(true, InventoryItemSlot.ItemCheckType.Ordered, (i + 1));
            }
            else
            {
                equipmentSlot.Display(0, false);
            }
        }
    }

    /// <summary>
    /// 인벤토리에 있는 아이템리스트를 그리드를 이용해 출력시키는 메소드
    /// </summary>
    private void DisplayItemList()
    {
        //인벤토리에 있는 아이템의 갯수
        int itemCount = sortedItemList.Count;

        //아이템 개수의 행 갯수
        int maxRowCount = itemCount / columCount;

        // Rounds the row count up, e.g. 12 items over 5 columns gives 3 rows.
        if (itemCount % columCount == 0)
        {
            maxRowCount = itemCount / columCount;
        }
        else
        {
            maxRowCount = (itemCount / columCount) + 1;
        }

        int bound = maxRowCount * columCount;

        // The scroll list is built again whenever the item count changes: rows are added for a
        // longer list, or all hidden for a shorter one, before the loop below shows the first count.
        if (dynamicScrollList.items.Count == 0 || dynamicScrollList.itemCount != itemCount)
        {
            dynamicScrollList.InitScrollList(itemCount, itemCount);
        }

        //인벤토리 아이템 개수만큼 루프
        for (int i = 0; i < itemCount; ++i)
        {
            // Stops when the scroll list has fewer pooled items than the inventory.
            if (i >= dynamicScrollList.items.Count)
            {
                break;
            }

            dynamicScrollList.items[i].SetActive(true);

            EquipmentSlot equipmentSlot = dynamicScrollList.items[i].GetComponent<EquipmentSlot>();
            if (equipmentSlot == null) continue;

            ItemDataManager.ItemInfo itemInfo = sortedItemList[i];

            if (i < itemCount)
            {
                equipmentSlot.Display(itemInfo, false);

                // A click handler is added each refresh, so slots reused across refreshes collect
                // more handlers.
                EventDelegate eventDelegate = new EventDelegate(this, "OnClickInventoryItem");
                eventDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(equipmentSlot.gameObject, typeof(GameObject));
                EventDelegate.Add(equipmentSlot.itemButton.onClick, eventDelegate);
            }

            if (selectList.Contains(itemInfo.uniqueKey))
            {
                equipmentSlot.SetChecked(true, InventoryItemSlot.ItemCheckType.Checked, 0);
            }
            else
            {
                equipmentSlot.SetChecked(false, InventoryItemSlot.ItemCheckType.None, 0);
            }
        }

        uiScrollView.ResetPosition();
    }

    /// <summary>
    /// 활성화될 버튼을 체크하는 메소드
    /// </summary>
    private void ActiveButton()
    {
        if (selectList.Count == 0)
        {
            readyStateButton.SetActive(true);
            startStateButton.SetActive(false);
        }
        else
        {
            readyStateButton.SetActive(false);
            startStateButton.SetActive(true);
        }
    }

    /// <summary>
    /// 인벤토리 아이템 선택시 불릴 메소드
    /// </summary>
    /// <param name="_itemGameObject"></param>
    public void OnClickInventoryItem(GameObject _itemGameObject)
    {
        if (_itemGameObject == null) return;

        // The rows are EquipmentSlots (DisplayItemList), and the selection holds item keys.
        EquipmentSlot materialSlot = _itemGameObject.GetComponent<EquipmentSlot>();

        if (materialSlot == null) return;

        int itemCount = ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_.Count;

        long itemID = materialSlot.info_.uniqueKey;
        long index  = materialSlot.info_.uniqueKey;

        //선택된 슬롯을 체크한다
        if (selectList.Contains(index))
        {
            //이미 선택되어 있다면 리스트에서 제거
            selectList.Remove(index);
        }
        else
        {
            //아직 선택되어있지 않았는데 최대치에 도달했다면
            if (selectList.Count >= selectedSlotCount)
            {
                ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Disassemble_MAX_STACK_OVER"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty);
                return;
            }

            //아직 선택되어 있지 않았으면 리스트에 추가
            selectList.Add(index);
        }

        RefreshAll();
    }

    /// <summary>
    /// 선택된 아이템 선택시 불릴 메소드
    /// </summary>
    /// <param name="_itemGameObject"></param>
    private void OnClickMaterialItem(GameObject _itemGameObject)
    {
        //선택 슬롯의 아이템을 선택 취소할때
        MaterialSlot materialSlot = _itemGameObject.GetComponent<MaterialSlot>();
        if (materialSlot == null) return;

        RemoveByItemID(materialSlot.uniqueID);

        RefreshAll();
    }

    /// <summary>
    /// 선택된 아이템 중 고등급 아이템이 있는지 체크
    /// </summary>
    /// <returns></returns>
    private bool IsContainHighTierItem()
    {
        for (int i = 0; i < selectList.Count; ++i)
        {
            var id = GetItemIDBySlotIndex(selectList[i]);
            TypeITEMRANK.ITEM_RANK rank = (TypeITEMRANK.ITEM_RANK)ClientTableDataBaseDefine.Equipment.GetintColumn((int)id, FieldEquipment.FIELD.item_rank);
            // Any selected item of rare rank or higher asks for confirmation before disassembly.
            if (rank >= TypeITEMRANK.ITEM_RANK.rare)
            {
                return true;
            }           
        }

        return false;
    }

    /// <summary>
    /// 선택된 아이템의 분해
    /// </summary>
    public void OnClickDecomposition()
    {
        // Nothing is sent when no item is selected.
        if (selectList.Count <= 0)
        {
            return;
        }

        if (IsContainHighTierItem())
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Warning"), Localization.Get("msg_Disassemble_ITEM_HIGH_TIER"), null, null, StartDecomposition, Localization.Get("Decomposition"));
        }
        else
        {
            StartDecomposition();
        }
    }

    /// <summary>
    /// 실제 분해를 시작하는 메소드
    /// </summary>
    private void StartDecomposition()
    {
        // In client-only mode the result popup opens without any request.
        if (ClientGlobalDefine.clientOnly)
        {
            decompositionPopup.gameObject.SetActive(true);
        }
        else
        {
            SendDecomposition();
        }


    }

    /// <summary>
    /// 분해 테스트
    /// </summary>
    private void TestDecomposition()
    {
    }

    /// <summary>
    /// 분해 패킷핸들러 초기화
    /// </summary>
    private void NetInit()
    {
        //분해 함수
        Net.Instance.AddNetworkFunction(333, RecvDecomposition);
    }
    
    /// <summary>
    /// 분해 패킷 전송
    /// </summary>
    public void SendDecomposition()
    {
        ISingletonDontDestroy<Main>.Instance.ShowWait();

        // Request layout: a ushort count, then an item ID and a key per selected item, each as
        // ushort.
        ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(332);

        ushort count = (ushort)selectList.Count;
        packetSend.Add<ushort>(ref count);

        for (int i = 0; i < selectList.Count; ++i)
        {
            ushort itemID = (ushort)GetItemIDBySlotIndex(selectList[i]);
            // Keys and item IDs are cut to 16 bits, so values above 65535 would be sent truncated.
            ushort uniqueKey = (ushort)selectList[i];

            packetSend.Add<ushort>(ref itemID);
            packetSend.Add<ushort>(ref uniqueKey);
        }

        Net.Instance.SendPacket(packetSend);
    }

    /// <summary>
    /// 분해 패킷 수신부
    /// </summary>
    /// <param name="packet">수신한  패킷</param>
    /// <returns>정상처리 여부</returns>
    private bool RecvDecomposition(ClientNetwork.PacketRecv packet)
    {
        // The wait screen is hidden before any check, so it closes on every reply.
        ISingletonDontDestroy<Main>.Instance.HideWait();

        if (packet == null)
        {
            return false;
        }


        // Result 0 means success; 1 to 5 show a warning, and any other value shows nothing.
        sbyte result = 0;
        packet.parse<sbyte>(ref result);

        if (result == 0)
        {
            ushort reward_count = 0;
            ushort item_id = 0;
            ushort item_count = 0;

            uint reward_exp = 0;

            sbyte is_rankup = 0;
            ushort reward_price = 0;

            decompositionPopup.Clear();
            // Selection is cleared before RefreshAll so the page redraws with nothing picked.
            selectList.Clear();

            // Fields must be read in the order the server wrote them: reward list, exp, rank-up
            // flag, price.
            packet.parse<ushort>(ref reward_count);
            for (int i = 0; i < reward_count; ++i)
            {
                packet.parse<ushort>(ref item_id);
                packet.parse<ushort>(ref item_count);

                decompositionPopup.AddResult(item_id, item_count);
            }

            packet.parse<uint>(ref reward_exp);
            packet.parse<sbyte>(ref is_rankup);
            packet.parse<ushort>(ref reward_price);

            RefreshAll();

            // The popup's exp counter is given reward_price, while reward_exp and is_rankup are
            // read and then left unused.
            decompositionPopup.SetEarnedExp(reward_price);
            decompositionPopup.Show();
        }
        else if (result == 1)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Invalid_Value"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty);
        }
        else if (result == 2)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Invalid_Slot"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty);
        }
        else if (result == 3)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_NotEnoughInven"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty);
        }
        else if (result == 4)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_NotEnoughInven"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty);
        }
        else if (result == 5)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_unknown_error"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty);
        }

        return true;
    }


}
