using UnityEngine;
using System.Collections.Generic;


// 최근 조합식 아이템 처리자 ( 최근획득장비 와 가죽이다르나 사용되는 스크롤및 에디터등 Object를 그대로 공유함. )
public class RecentlyFomulaHandler : EquipManagerPageHandler
{
    /// <summary>
    /// Receives the unique ID of a clicked slot and opens that item's combine recipe. If it is left
    /// unassigned, clicks do nothing.
    /// </summary>
    public ItemCombineListPage page_;

    /// <summary>
    /// The recent list is cleared every time the page is enabled, so it only holds items added
    /// while the page has stayed enabled.
    /// </summary>
    protected override void OnEnable()
    {
        itemList_.Clear();            
        Refresh(true);
    }

    protected override void Refresh(bool bRepositionList)
    {    
        if (itemList_ == null)
            return;

        // The table view is not built until the scroll panel exists, so an early call leaves the
        // list undrawn until the next Refresh.
        if (infiniteList_.draggablePanel.panel == null)
            return;
        
        // The whole list is laid out from index 0, with one row for each stored item ID.
        this.infiniteList_.InitTableView2(this.itemList_.Count, 0, this.itemList_.Count, this.PopulateListItemWithIndex, false, bRepositionList);     
    }


    /// <summary>
    /// Sorting and category filters are ignored here; the list keeps its insertion order, oldest
    /// first.
    /// </summary>
    protected override void DoSorting(TypeEQUIPTYPE.EQUIP_TYPE[] category, BaseSortScroll.SortingType sortingType)
    {
        Refresh(true);
    }


    public override void PopulateListItemWithIndex(Transform item, int index)
    {
        EquipmentSlot slot = null;
        slot = item.gameObject.GetComponent<EquipmentSlot>();

        if (slot == null)
            return;

        // A reused row past the end of the list is cleared and reset, so it shows no stale item.
        if ( itemList_.Count - 1 < index)
        {
            slot.info_.Clear();
            slot.Initialize();            
            return ;
        }
        
        // The list stores bare item IDs, so this calls the ID-only Display, which does not use any
        // stored ItemInfo.
        slot.Display(itemList_[index]);
                
        // The click handler is looked up as the EquipManagerPageHandler on this object and is
        // called by name. The slot's GameObject is passed in, and OnClickItem reads the item ID
        // back from it.
        EventDelegate e = new EventDelegate(this.gameObject.GetComponent<EquipManagerPageHandler>(), "OnClickItem");
        e.parameters[0] = ClientUtilityDefine.MakeParameter(slot.gameObject, typeof(GameObject));
        EventDelegate.Add(slot.itemButton.onClick, e);
    }


    // 최근획득장비 탭 아이템슬롯 추가 
    // 비고 : 몇 몇 조건을 거쳐 실제 List 가 추가 될 것인지 Check & 조작 
    // 조건 : 장비 테이블에 존재하는지, 조합식 테이블에 존재하는지 check
    // 이미획득했던 부속 조건 체크 == 추가 x
    public void AddItemElement( int itemUID)
    {
        //Check
        if (ClientTableDataBaseDefine.Equipment.Check(itemUID) == false)
            return;

        // An item only qualifies if its equipment row points to an existing AccessaryCombine row.
        int combineIndex = ClientTableDataBaseDefine.Equipment.GetintColumn(itemUID, FieldEquipment.FIELD.combineIndex);

        if (ClientTableDataBaseDefine.AccessaryCombine.Check(combineIndex) == false)
            return;

        //Match조건 + 방어 코드 체크 
        for (int i = 0; i < itemList_.Count; i ++)
        {
            // Duplicates are rejected and the existing entry keeps its place rather than moving to
            // the end.
            if (itemList_[i] == itemUID)
                return;
        }
                
        //개수 만족시 처음거 pop 
        if (itemList_.Count == 6 )
            itemList_.RemoveAt(0);

        // The list holds at most 6 IDs. For example, when adding a 7th distinct item to
        // [a,b,c,d,e,f], a is dropped and the list becomes [b,c,d,e,f,new].
        itemList_.Add(itemUID);        

        Refresh(true);
    }



    protected override void OnClickItem(GameObject obj)
    {
        if (page_ == null)
            return;

        if (obj == null)
            return;

        EquipmentSlot slot = obj.GetComponent<EquipmentSlot>();
        if (slot == null)
            return;

        // This uses the ID stored in the slot at populate time, not the row index.
        page_.ShowItemCombineFormula(slot.uniqueID);
    }


}
