/*
 * Base for item scroll lists. Subclasses keep item ids in itemList_ and sortable entries in
 * itemSortList_. Refresh sizes the infinite list from itemSortList_, so the number of rows shown
 * is the sorted count, not the number of ids, and the two counts can differ.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseItemScroll : BaseSortScroll
{
    protected List<int> itemList_ = new List<int>();
    protected List<SortingItemEle> itemSortList_ = new List<SortingItemEle>();

    public class SortingItemEle : SortingEle
    {
        public TypeEQUIPTYPE.EQUIP_TYPE type;
        public TypeHEROATTACKTYPE.HERO_ATTACK_TYPE attackType;
        public byte grade;
        public int level;
        public bool changed;
    }

    protected override void Refresh(bool bRepositionList)
    {
        if (itemSortList_ == null)
        {
            return;
        }

        // Passes the sorted count as the row total and keeps the table's current viewCount. Each
        // row is then filled through the overridable PopulateListItemWithIndex.
        base.infiniteList_.InitTableView2(
            itemSortList_.Count,
            0,
            base.infiniteList_.table.viewCount,
            new InfiniteListPopulator.PopulateListItemWithIndex(PopulateListItemWithIndex),
            false,
            bRepositionList
        );
    }	

    public virtual int GetSortedItemCount()
    {
        return itemSortList_.Count;
    }

    public virtual int GetItemCount()
    {
        return itemList_.Count;
    }
}
