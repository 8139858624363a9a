/*
 * Sorting support for the scroll lists. Each SortingEle carries a list of classification numbers.
 * Two comparers, CompareClassification and CompareClassificationInverse, order entries by these
 * numbers one position at a time, and ascending_ flips their result. ChangeSorting puts the chosen
 * sort type first in currentSortingTypeList_ and keeps the other configured types after it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class BaseSortScroll : BaseScroll
{
    public enum SortingType
    {
        Hero = 0,
        kind,
        Grade,
        Level,
        Attribute,
        AttackPower,
        UniqueID,
        Max,
    }

    public class SortingEle
    {
        public long uniqueKey;
        public int uniqueID;
        public List<int> classifications;
        /// <summary>
        /// If the other entry has no classifications, this list is left untouched. Otherwise its
        /// contents are replaced, and an existing list is reused.
        /// </summary>
        public virtual void CopyClassification(SortingEle orther)
        {
            if (orther.classifications == null)
            {
                return;
            }

            if (classifications == null)
            {
                classifications = new List<int>();
            }

            classifications.Clear();
            for (int i = 0; i < orther.classifications.Count; ++i)
            {
                classifications.Add(orther.classifications[i]);
            }
        }
    }

    public List<SortingType> sortingTypeList_ = new List<SortingType>();
    protected List<SortingType> currentSortingTypeList_ = new List<SortingType>();
    /// <summary>
    /// Until ChangeSorting runs, the current type is kind.
    /// </summary>
    protected SortingType currentSortingType_ = SortingType.kind;

    protected virtual void DoSorting(string type = null)
    {
        
    }

    protected virtual void DoSorting(SortingType type)
    {

    }

    /// <summary>
    /// Compares the lists position by position, and the first difference decides. Larger values
    /// come first when ascending_ is true. Example: [3,5] against [3,2] ties at position 0, then 5
    /// &gt; 2 returns -1. Only ele1's list is checked for null and used for the length, so ele2
    /// needs at least as many entries.
    /// </summary>
    protected int CompareClassification(SortingEle ele1, SortingEle ele2)
    {
        int flip = -1;
        if (ascending_)
        {
            flip = 1;
        }

        if (ele1.classifications == null)
        {
            return 0;
        }

        for (int i = 0; i < ele1.classifications.Count; ++i)
        {
            if (ele1.classifications[i] > ele2.classifications[i])
            {
                return -1 * flip;
            }
            else if (ele1.classifications[i] < ele2.classifications[i])
            {
                return 1 * flip;
            }
        }

        return 0;
    }

	/// <summary>
	/// Same walk as CompareClassification, but smaller values come first when ascending_ is true.
	/// Example: [1,4] against [2,0] returns -1 at position 0.
	/// </summary>
	protected int CompareClassificationInverse(SortingEle ele1, SortingEle ele2)
	{				
		int flip = -1;
		if (ascending_)
		{
			flip = 1;
		}

        if (ele1.classifications == null)
        {
            return 0;
        }
		
		for (int i = 0; i < ele1.classifications.Count; ++i)
		{		
			if (ele1.classifications [i] < ele2.classifications [i]) 
			{
				return -1 * flip;
			}
            else if (ele1.classifications [i] > ele2.classifications [i]) 
            {
                return 1 * flip;
            }
		}
		
		return 0;
	}

    /// <summary>
    /// Rebuilds the order with type first and the rest in sortingTypeList_ order. Example: [Hero,
    /// Grade, Level] with Grade gives [Grade, Hero, Level]. A type not in the list is still put
    /// first.
    /// </summary>
    protected void ChangeSorting(SortingType type)
    {
        currentSortingTypeList_.Clear();
        currentSortingTypeList_.Add(type);
        currentSortingType_ = type;

        for (int i = 0; i < sortingTypeList_.Count; ++i)
        {
            if(sortingTypeList_[i] == type)
            {
                continue;
            }

            currentSortingTypeList_.Add(sortingTypeList_[i]);
        }
    }

    protected virtual void CreateClassification(SortingEle ele)
    {

    }
}
