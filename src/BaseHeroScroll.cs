/*
 * Abstract base for a scrolling hero list built on the inherited infinite list. DoSorting copies
 * the non-null entries of AcquiredUnitList's sorted list into heroSortList_, records the order
 * type and calls Refresh. Refresh hands the count and PopulateListItemWithIndex to infiniteList_,
 * which calls back once per visible row to fill a HeroSlot and wire its click to OnClickItem.
 * SetHeroFaceIcon is a separate coroutine for loading icon textures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BaseHeroScroll : BaseScroll
{
	protected bool ascendingOrder_ = false;
	protected List<long> heroList_ = new List<long>();
	protected List<ServerStat> heroSortList_ = new List<ServerStat>();
	protected LoadDBHeroStatInfo heroStat_ = new LoadDBHeroStatInfo();
	protected LoadDBHeroStatInfo itemStat_ = new LoadDBHeroStatInfo();
	protected ClientGameDefine.OrederType currentOrederType_ = ClientGameDefine.OrederType.Grade;

	protected BaseHeroScroll()
	{
	}

    /// <summary>
    /// Coroutine that resolves the icon and bundle names from UID and finishes only once the
    /// texture load has completed. The two branches differ only in whether func is passed on.
    /// </summary>
    public IEnumerator SetHeroFaceIcon(int UID, UITexture tex, ABFunctionUITexture func = null)
    {
        string iconName = ClientGameDefine.GetHeroIconName(UID);
        string bundleName = ClientGameDefine.GetHeroIconBundleName(UID);
        if (func == null)
        {
            yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutineTexture(
                bundleName,
                iconName,
                tex,
				null,
                SafeInstantiater.InstantiateType.UI,
                false,
                ABLoadingType.None));
        }
        else
        {
            yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutineTexture(
                bundleName,
                iconName,
                tex,
                func,
                SafeInstantiater.InstantiateType.UI,
                false,
                ABLoadingType.None));
        }
    }

    public override void PopulateListItemWithIndex(Transform item, int index)
    {
        HeroSlot btn = item.gameObject.GetComponent<HeroSlot>();

        int count = 0;
        // Walks heroSortList_ until the counter equals index, so row index shows
        // heroSortList_[index]. An index at or beyond Count leaves the slot untouched.
        for (int i = 0; i < heroSortList_.Count; i++)
        {
            if (count == index)
            {
                btn.Display(heroSortList_[i].uniqueKey , true);

                // The delegate calls OnClickItem by name on this object's BaseHeroScroll
                // component, passing the slot's GameObject as its argument.
                EventDelegate ed = new EventDelegate(this.gameObject.GetComponent<BaseHeroScroll>(), "OnClickItem");
                ed.parameters[0] = ClientUtilityDefine.MakeParameter(btn.gameObject, typeof(GameObject));
                EventDelegate.Add(btn.eventButton.onClick, ed);
                return;
            }
            count++;
        }
    }

	public void SetSorting()
	{
		DoSorting(currentOrederType_);
	}
	
	public void DoSorting(ClientGameDefine.OrederType type)
	{
		int count = 0;

		heroSortList_.Clear();

		ServerStat tmpHero;
        // The order of heroSortList_ is whatever GetSortedList returns. The type argument is
        // stored so that SetSorting can repeat the call with it.
        List<ServerStat> stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetSortedList();
		for (count = 0; count < stat.Count; count++)
		{
            tmpHero = stat[count];
			if (tmpHero == null) continue;
			heroSortList_.Add(tmpHero);
		}

		currentOrederType_ = type;
		Refresh(true);
	}

    protected override void Refresh(bool bRepositionList)
    {
        if (heroSortList_ == null) return;
        infiniteList_.InitTableView2(heroSortList_.Count, 0, infiniteList_.table.viewCount, PopulateListItemWithIndex, false, bRepositionList);
    }
}
