/*
 * Base for material scroll lists. It mirrors the item base: ids go in itemList_, sortable entries
 * in itemSortList_, and Refresh builds the rows only from the sorted entries. Each entry also
 * carries a material type and a displayIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseMaterialScroll : BaseSortScroll
{
    public class SortingMaterialEle : SortingEle
    {
        public TypeMATERIALTYPE.MATERIAL_TYPE type;
        public int displayIndex;
        public bool changed;
    }

    protected List<int> itemList_ = new List<int>();
    protected List<SortingMaterialEle> itemSortList_ = new List<SortingMaterialEle>();

    protected override void Refresh(bool bRepositionList)
    {
        // The field starts non-null, so this returns only if a subclass sets itemSortList_ to
        // null. The list is then left as it was.
        if (itemSortList_ == null)
        {
            return;
        }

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
