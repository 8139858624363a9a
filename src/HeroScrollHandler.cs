/*
 * Drives the scrolling hero list, built on BaseHeroScroll's pooled infinite list. The list's items
 * are recycled while scrolling, so the selected ("registered") heroes are kept by unique key in
 * _registeredHeroListUniqueKey, and PopulateListItemWithIndex checks a slot again whenever it is
 * filled with a registered hero. Register, RegisterSlot and UnRegister update both that key list
 * and the matching pooled slots. Item clicks are forwarded to callFunc_ along with the state the
 * item would switch to.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class HeroScrollHandler : BaseHeroScroll
{
    public HeroSettingPage infoWindow_;
    bool quit_ = false;

    #region Add Registered Hero List CallBack

    public delegate void ScrollItemChangeCallBack(HeroSlot heroSlot);

    ScrollItemChangeCallBack _scrollItemChangeCallBack;
    /// <summary>
    /// Holds the selection independently of the pooled slots; it is the source of truth when slots
    /// are refilled.
    /// </summary>
    List<long> _registeredHeroListUniqueKey = new List<long>();
    int _registeredHeroUnkqueID = 0;

    /// <summary>
    /// The callback fires whenever a registered hero is drawn into a slot again, not only when it
    /// is first registered.
    /// </summary>
    public void SetScrollItemChangeCallBack(ScrollItemChangeCallBack func)
    {
        _scrollItemChangeCallBack = func;
    }

    #endregion

    /// <summary>
    /// Makes sure the list has a panel, applies the default Hero order, then fires _enableCallback
    /// if one is set.
    /// </summary>
    public void Init()
    {
        if (infiniteList_.draggablePanel.panel == null)
        {
            infiniteList_.SetSelfPanel();
        }
        OnSorting(ClientGameDefine.OrederType.Hero);
        if (_enableCallback != null)
        {
           _enableCallback();
        }
    }

    public void OnSortingByLevel()
    {
        OnSorting(ClientGameDefine.OrederType.Level);
    }

    public void OnSortingByGrade()
    {
        OnSorting(ClientGameDefine.OrederType.Grade);
    }

    public void OnSortingByDefault()
    {
        OnSorting(ClientGameDefine.OrederType.Hero);
    }

    /// <summary>
    /// Every branch ends in DoSorting with the original type; values not listed take the default
    /// branch.
    /// </summary>
    public void OnSorting(ClientGameDefine.OrederType type)
    {
        switch (type)
        {
            case ClientGameDefine.OrederType.Hero:
                OnSorting("Hero", type);
                break;

            case ClientGameDefine.OrederType.kind:
                OnSorting("kind", type);
                break;

            case ClientGameDefine.OrederType.Grade:
                OnSorting("Grade", type);
                break;

            case ClientGameDefine.OrederType.Level:
                OnSorting("Level", type);
                break;

            case ClientGameDefine.OrederType.Attribute:
                OnSorting("Attribute", type);
                break;

            default:
                OnSorting("Hero", type);
                break;
        }
    }

    public void OnSorting(string sortingType, ClientGameDefine.OrederType type)
    {
        DoSorting(type);
    }

    /// <summary>
    /// The base class fills the slot for this index first, so heroItemSlot.uniqueKey already holds
    /// the hero now shown. A registered hero is checked again with the slot's own check type, and
    /// the change callback is notified.
    /// </summary>
    public override void PopulateListItemWithIndex(Transform item, int index)
    {
        base.PopulateListItemWithIndex(item, index);

        HeroSlot heroItemSlot = item.gameObject.GetComponent<HeroSlot>();
        if (!_registeredHeroListUniqueKey.Contains(heroItemSlot.uniqueKey))
        {
            return;
        }

        if (heroItemSlot)
        {
            HeroCheckType checkType = heroItemSlot.GetCheckType();
            heroItemSlot.SetChecked(true, checkType);

            if(_scrollItemChangeCallBack != null)
                _scrollItemChangeCallBack(heroItemSlot);
        }
    }

    void OnDisable()
    {
        if (quit_)
        {
            return;
        }
    }


    void OnApplicationQuit()
    {
        quit_ = true;
    }

    /// <summary>
    /// Wraps the single key in a list for AcquiredUnitList.SortHeroList, then applies the sort
    /// again.
    /// </summary>
    public void RemoveItem(long index)
    {
        List<long> uniqueList = new List<long>();
        uniqueList.Add(index);

        AcquiredUnitList.Instance.SortHeroList(uniqueList);
        SetSorting();
    }

    /// <summary>
    /// Searches only the pooled slots, skipping null entries, and returns null when no pooled slot
    /// currently shows that key.
    /// </summary>
    public HeroSlot GetHeroSlot(long uniqueKey)
    {
        int itemPoolCount = infiniteList_.ItemPool.Count;
        HeroSlot item = null;

        for (int i = 0; i < itemPoolCount; ++i)
        {
			if (infiniteList_.ItemPool[i] == null)
                continue;

            item = infiniteList_.ItemPool[i].gameObject.GetComponent<HeroSlot>();

            if (item == null)
            {
                continue;
            }
            if (item.uniqueKey != uniqueKey)
            {
                continue;
            }

            return item;
        }

        return null;
    }

    /// <summary>
    /// Returns null for an empty pool or an index past its end.
    /// </summary>
    public HeroSlot GetIndexHeroSlot(int index)
    {
        if (infiniteList_.ItemPool.Count == 0)
        {
            return null;
        }

        if (infiniteList_.ItemPool.Count <= index)
        {
            return null;
        }

        return infiniteList_.ItemPool[index].gameObject.GetComponent<HeroSlot>();
    }

    protected override void OnClickItem(GameObject obj)
    {
        // enable is the opposite of the current check state: clicking an unchecked hero reports
        // true.
        bool enable = false;
        HeroSlot item = obj.GetComponent<HeroSlot>();
        if (item == null)
            return;

        if (item.IsChecked)
        {
            enable = false;
        }
        else
        {
            enable = true;
        }

        if (callFunc_ != null)
        {
            callFunc_(obj, enable);
        }

    }

    #region Registered Slot

    /// <summary>
    /// Checks the given slot and records the hero's key.
    /// </summary>
    public void RegisterSlot(GameObject obj, int orderNumber = -1, HeroCheckType checkType = HeroCheckType.Default)
    {
        HeroSlot item = obj.GetComponent<HeroSlot>();

        if (item == null)
            return;

        item.SetChecked(true, checkType);
        _registeredHeroListUniqueKey.Add(item.uniqueKey);
    }

    /// <summary>
    /// Marks the pooled slot at position orderNumber and records the given uniqueKey rather than
    /// the slot's own key; with the default -1 no slot matches and nothing is recorded.
    /// </summary>
    public void RegisterSlot(int orderNumber = -1, long uniqueKey = -1, HeroCheckType checkType = HeroCheckType.Default)
    {
        int itemPoolCount = infiniteList_.ItemPool.Count;
        HeroSlot item = null;
        
        for (int i = 0; i < itemPoolCount; ++i)
        {
            item = infiniteList_.ItemPool[i].gameObject.GetComponent<HeroSlot>();

            if (item == null)
            {
                continue;
            }

            if (orderNumber != i)
            {
                continue;
            }

            _registeredHeroListUniqueKey.Add(uniqueKey);
            item.SetChecked(true, checkType);
            break;

        }
    }

    /// <summary>
    /// The key is recorded before the search, so a hero with no pooled slot is still checked once
    /// it is drawn. Every pooled slot with that key is checked.
    /// </summary>
    public void Register(long uniqueKey, HeroCheckType checkType = HeroCheckType.Default)
    {
        int itemPoolCount = infiniteList_.ItemPool.Count;
        HeroSlot item = null;
        _registeredHeroListUniqueKey.Add(uniqueKey);

        for (int i = 0; i < itemPoolCount; ++i)
        {
            item = infiniteList_.ItemPool[i].gameObject.GetComponent<HeroSlot>();

            if (item == null)
            {
                continue;
            }

            if (item.uniqueKey != uniqueKey)
            {
                continue;
            }

            item.SetChecked(true, checkType);
        }
    }

    /// <summary>
    /// The key is removed first, so a later refill will not check the slot again; only the first
    /// pooled slot showing the key is unchecked.
    /// </summary>
    public void UnRegister(long uniqueKey)
    {
        _registeredHeroListUniqueKey.Remove(uniqueKey);

        int itemPoolCount = infiniteList_.ItemPool.Count;
        HeroSlot item = null;

        for (int i = 0; i < itemPoolCount; ++i)
        {
            item = infiniteList_.ItemPool[i].gameObject.GetComponent<HeroSlot>();

            if (item == null)
            {
                continue;
            }

            if (item.uniqueKey != uniqueKey)
            {
                continue;
            }

            item.SetChecked(false, HeroCheckType.Default);
            break;
        }
    }

    /// <summary>
    /// Unchecks every pooled slot and clears all registrations.
    /// </summary>
    public void UnRegisterAll()
    {
        int itemPoolCount = infiniteList_.ItemPool.Count;
        HeroSlot item = null;

        for (int i = 0; i < itemPoolCount; ++i)
        {
            item = infiniteList_.ItemPool[i].gameObject.GetComponent<HeroSlot>();

            if (item == null)
            {
                continue;
            }

            item.SetChecked(false, HeroCheckType.Default);
        }

        _registeredHeroListUniqueKey.Clear();
    }

    #endregion
    
}
