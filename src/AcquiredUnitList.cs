/*
 * Keeps the client's owned heroes as ServerStat records keyed by their unique key, plus a second
 * list that holds a filtered, ordered view of the same records for list screens. Server messages
 * fill the dictionary: RecvHeroList and RecvInsertHeroInfo decode records through
 * ProcessHeroInfoPacket into AddHero, and RecvDeleteHeroInfo removes them. A screen first calls
 * ReSetSortList to rebuild the view for a Condition, then SortHeroList to order it, then reads it
 * through GetSortedList or GetSortedUnitList. Enchant, sell, evolve, transcend, finality enchant
 * and skill enchant each pair a Send method, which stores a callback and shows a wait indicator,
 * with a Recv handler that hides it, applies the reply and invokes that callback.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientNetwork;
using System;
using System.Linq;

/// <summary>
/// Reached through ISingletonDontDestroy&lt;AcquiredUnitList&gt;.Instance, which the static
/// handlers and the filter loops below use to reach the instance whose lists they change.
/// </summary>
public class AcquiredUnitList : ISingletonDontDestroy<AcquiredUnitList>
{
    /// <summary>
    /// Selects which filter ReSetSortList applies when it rebuilds sortedHeroList.
    /// </summary>
    public enum Condition
    {
        NONE ,
        NONE_NOTEXP_NOTSKILL,
        NONE_EXP,
        SAMEGROUP_SKILL,
        MAXSTAR,
        MAXSTAR_NOMAXSLOT,
        MAXLEVEL_NOTMAXSTAR_NOTEXP_NOTSKILL,
        MAXLEVEL_MAXSTAR_NOTEXP_NOTSKILL,
        MAXSTAR_SAMEGROUP
    }
    /// <summary>
    /// Callbacks handed to the Send methods; each one runs only after the server's reply carries
    /// the OK result code.
    /// </summary>
    public delegate void HeroEnchantReq(long heroKey, byte heroLevel, uint heroExp, byte greatSuccess);
    public delegate void HeroSellReq();
    public delegate void HeroHeroEvolveReq(ServerStat stat);
    public delegate void HeroTranscendReq(ServerStat stat);
    public delegate void HeroFinalityEnchanReq(ServerStat stat);
    public delegate void HeroSkillEnchantReq(ServerStat stat, int slotIndex);

    /// <summary>
    /// Every owned hero, keyed by uniqueKey; AddHero refuses a key that is already present, so each
    /// key maps to one record.
    /// </summary>
    private Dictionary<long, ServerStat> heroList = new Dictionary<long, ServerStat>();
    /// <summary>
    /// Holds references to the same ServerStat objects as heroList, so a change made to a stat
    /// shows in both; SetHeroStat replacing a dictionary entry does not replace the old object here
    /// until the view is rebuilt.
    /// </summary>
    private List<ServerStat> sortedHeroList = new List<ServerStat>();

    /// <summary>
    /// Set by AddHero, RemoveHero and SetHeroStat; nothing in this class clears it, so callers
    /// reset it through changeFlag.
    /// </summary>
    private bool changedData = false;
    private bool exceptionSort;
    private bool initSort;
    public bool isIncludeMaterialHero;
    private Condition _heroShowCondition;
    public Condition HeroShowCondition
    {
        get { return _heroShowCondition; }
        set { _heroShowCondition = value; }
    }

    public bool changeFlag
    {
        get { return changedData; }
        set { changedData = value; }
    }

    public UnitListCategory unitListCategory { get; set; }

    /// <summary>
    /// Last sort key used; SortHeroList stores it so the shorter overloads and the first
    /// ReSetSortList overload reuse it, and it holds the enum's default value until then.
    /// </summary>
    private ClientGameDefine.OrederType sortType;
    /// <summary>
    /// True means high-to-low on the numeric keys; see SortHeroList for which keys run the other
    /// way.
    /// </summary>
    private bool _isHighToLow = true;

    private int _currentSlotCountID;
    public int CurrentSlotCountID { get { return _currentSlotCountID; } set { _currentSlotCountID = value; } }

    /// <summary>
    /// 유닛 전체 목록 카운트
    /// </summary>
    public int GetCurrentSlotCount()
    {
        // A zero ID means no expansion row is set, and the base capacity of 90 is returned without
        // a table lookup; any other ID reads the COUNT column of that Inven_Slot_Expansion row.
        if (_currentSlotCountID == 0)
            return 90;

        return ClientTableDataBaseDefine.Inven_Slot_Expansion.GetintColumn(CurrentSlotCountID, FieldInvenSlotExpansion.FIELD.COUNT);
    }

    public Dictionary<long, ServerStat> GetList()
    {
        return heroList;
    }

    /// <summary>
    /// When the view is empty this calls SortHeroList, which only reorders or removes entries and
    /// never fills the list, so an empty view stays empty until ReSetSortList rebuilds it.
    /// </summary>
    public List<ServerStat> GetSortedList()
    {
        if (sortedHeroList == null || sortedHeroList.Count <= 0)
            SortHeroList(_isHighToLow);

        return sortedHeroList;
    }

    /// <summary>
    /// 현제 보유 유닛수
    /// </summary>
    public int GetUsedSlotCount()
    {
        return heroList.Count;
    }

    /// <summary>
    /// 일정 유닛수 더 확보 가능 여부
    /// </summary>
    public bool IsAddSlotCount()
    {
        // Example: capacity 90 with 90 heroes owned gives false and with 89 gives true; owning
        // more than the capacity also gives false.
        int slotSize = GetCurrentSlotCount();

        if (slotSize <= this.GetUsedSlotCount())
            return false;

        return true;
    }

    /// <summary>
    /// Returns the key of the first entry the dictionary enumerates, or -1 when no hero is owned;
    /// the loop body returns on its first pass.
    /// </summary>
    public long GetFirstUnitUniqueKey()
    {
        if (heroList.Count == 0)
            return -1;

        foreach (KeyValuePair<long, ServerStat> iter in heroList)
        {
            return iter.Key;
        }

        return -1;
    }

    public long GetLastUnitUniqueKey()
    {
        if (heroList.Count == 0)
            return -1;

        // Reads uniqueKey from the value at the last enumeration position, which AddHero keeps
        // equal to that entry's dictionary key.
        return heroList.Values.ElementAt(heroList.Count - 1).uniqueKey;
    }

    /// <summary>
    /// Both containers are checked because the view can be empty while heroes exist, such as before
    /// ReSetSortList or when a filter matched nothing.
    /// </summary>
    public long GetSortedFirstUnitUniqueKey()
    {
        if (heroList.Count == 0)
            return -1;

        if (sortedHeroList.Count == 0)
            return -1;

        return sortedHeroList[0].uniqueKey;
    }

    /// <summary>
    /// Both overloads append to the caller's list without clearing it and always return true.
    /// </summary>
    public bool GetUnitList(ref List<long> refList)
    {
        foreach (KeyValuePair<long, ServerStat> iter in heroList)
        {
            refList.Add(iter.Key);
        }

        return true;
    }

    public bool GetUnitList(ref List<ServerStat> refList)
    {
        foreach (KeyValuePair<long, ServerStat> iter in heroList)
        {
            refList.Add(iter.Value);
        }

        return true;
    }

    /// <summary>
    /// Returns the hero table ID of the stored record, or -1 for a key that is not owned.
    /// </summary>
    public int GetUnitUniqueID(long uniqueKey)
    {
        if (!heroList.ContainsKey(uniqueKey))
            return -1;

        return heroList[uniqueKey].uniqueID;
    }

    /// <summary>
    /// Appends keys in the view's current order, so a caller wanting a filtered, ordered result
    /// calls ReSetSortList and SortHeroList first.
    /// </summary>
    public bool GetSortedUnitList(ref List<long> refList)
    {
        for (int i = 0; i < sortedHeroList.Count; ++i)
        {
            refList.Add(sortedHeroList[i].uniqueKey);
        }

        return true;
    }

    /// <summary>
    /// Each filter method below appends to sortedHeroList without clearing it; ReSetSortList clears
    /// it before calling one. This one keeps only heroes whose hero table TYPE column is 3 or 4.
    /// </summary>
    public void AddUnitList()
    {
        ServerStat heroStat;
        foreach (KeyValuePair<long, ServerStat> iter in heroList)
        {
            heroStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(iter.Key);

            int herotype = ClientTableDataBaseDefine.Hero.GetintColumn(heroStat.uniqueID, FieldHero.FIELD.TYPE);
            if (herotype == 3 || herotype == 4)
                sortedHeroList.Add(iter.Value);
        }
    }


    /// <summary>
    /// Copies every owned hero into the view with no filter; ReSetSortList uses it for NONE and for
    /// any Condition that has no case of its own.
    /// </summary>
    public void GetUnitList()
    {

        ServerStat heroStat;
        foreach (KeyValuePair<long, ServerStat> iter in heroList)
        {
            heroStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(iter.Key);

            sortedHeroList.Add(iter.Value);
        }

    }

    /// <summary>
    /// Keeps heroes whose TYPE is neither 3 nor 4, the complement of AddUnitList.
    /// </summary>
    public void GetUnitList_NOTEXP_NOTSKILL()
    {
        ServerStat heroStat;
        foreach (KeyValuePair<long, ServerStat> iter in heroList)
        {
            heroStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(iter.Key);

            int herotype = ClientTableDataBaseDefine.Hero.GetintColumn(heroStat.uniqueID, FieldHero.FIELD.TYPE);
            if (herotype == 3 || herotype == 4)
                continue;

            sortedHeroList.Add(iter.Value);
        }
    }

    /// <summary>
    /// Drops only TYPE 4, so TYPE 3 heroes stay in the view.
    /// </summary>
    public void GetUnitList_EXP()
    {
        ServerStat heroStat;
        foreach (KeyValuePair<long, ServerStat> iter in heroList)
        {
            heroStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(iter.Key);

            int herotype = ClientTableDataBaseDefine.Hero.GetintColumn(heroStat.uniqueID, FieldHero.FIELD.TYPE);
            if (herotype == 4)
                continue;

            sortedHeroList.Add(iter.Value);
        }
    }

    /// <summary>
    /// TYPE 3 is always dropped and TYPE 4 is always kept whatever its group; any other type is
    /// kept only when its GROUP_ID column equals group. With group 0, the ReSetSortList default,
    /// that last test passes only for GROUP_ID 0.
    /// </summary>
    public void GetSameGroupUnitList(int group)
    {
        ServerStat heroStat;
        foreach (KeyValuePair<long, ServerStat> iter in heroList)
        {
            heroStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(iter.Key);
            int herotype = ClientTableDataBaseDefine.Hero.GetintColumn(heroStat.uniqueID, FieldHero.FIELD.TYPE);
            if (herotype == 3)
                continue;

            if (herotype == 4)
                sortedHeroList.Add(iter.Value);
            else if (group == ClientTableDataBaseDefine.Hero.GetintColumn(heroStat.uniqueID, FieldHero.FIELD.GROUP_ID))
                sortedHeroList.Add(iter.Value);
        }
    }

    /// <summary>
    /// Keeps heroes whose starRank is anything other than 6, with no TYPE test.
    /// </summary>
    public void GetMaxStarUnitList()
    {
        ServerStat heroStat;
        foreach (KeyValuePair<long, ServerStat> iter in heroList)
        {
            heroStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(iter.Key);

            if (heroStat.starRank != 6)
                sortedHeroList.Add(iter.Value);
        }
    }


    /// <summary>
    /// A hero passes only when its TYPE is not 3 or 4, its starRank is exactly 6 and its
    /// currentItemSlotCount is below 6; each failing test skips it with continue.
    /// </summary>
    public void GetMaxStarNoMaxSlotUnitList()
    {

        ServerStat heroStat;
        foreach (KeyValuePair<long, ServerStat> iter in heroList)

        {
            heroStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(iter.Key);


            int herotype = ClientTableDataBaseDefine.Hero.GetintColumn(heroStat.uniqueID, FieldHero.FIELD.TYPE);
            if (herotype == 3 || herotype == 4)
                continue;

            if (heroStat.starRank != 6)
                continue;

            if (heroStat.currentItemSlotCount >= 6)
                continue;

            sortedHeroList.Add(iter.Value);
        }
        initSort = true;
    }

    /// <summary>
    /// Compares each hero against its own maxLevel and maxStarRank rather than fixed numbers: level
    /// must equal maxLevel and starRank must differ from maxStarRank. No TYPE test is applied.
    /// </summary>
    public void GetMaxLevelNotMaxStarUnitList()

    {
        ServerStat heroStat;


        foreach (KeyValuePair<long, ServerStat> iter in heroList)
        {
            heroStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(iter.Key);


            if (heroStat.level != heroStat.maxLevel)
                continue;

            if (heroStat.starRank == heroStat.maxStarRank)
                continue;

            sortedHeroList.Add(iter.Value);
        }
        initSort = true;
    }

    /// <summary>
    /// Besides excluding TYPE 3 and 4 and requiring level at maxLevel, a hero needs starRank 6 and
    /// a transcendence other than 5.
    /// </summary>
    public void GetMaxLevelStarUnitList()
    {
        ServerStat heroStat;

        foreach (KeyValuePair<long, ServerStat> iter in heroList)
        {
            heroStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(iter.Key);

            int herotype = ClientTableDataBaseDefine.Hero.GetintColumn(heroStat.uniqueID, FieldHero.FIELD.TYPE);
            if (herotype == 3 || herotype == 4)
                continue;

            if (heroStat.level != heroStat.maxLevel)
                continue;

            if (heroStat.starRank != 6 || heroStat.transcendence == 5)
                continue;

            sortedHeroList.Add(iter.Value);
        }
    }

    /// <summary>
    /// Needs starRank 6 and transcendence other than 5, then a GROUP_ID equal to group; unlike
    /// GetSameGroupUnitList it applies no TYPE test.
    /// </summary>
    public void GetStarSameGroupUnitList(int group)
    {
        ServerStat heroStat;
        foreach (KeyValuePair<long, ServerStat> iter in heroList)
        {
            heroStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(iter.Key);

            if (heroStat.starRank == 6 && heroStat.transcendence != 5)
            {
                if (group == ClientTableDataBaseDefine.Hero.GetintColumn(heroStat.uniqueID, FieldHero.FIELD.GROUP_ID))
                    sortedHeroList.Add(iter.Value);
            }
        }
    }

    /// <summary>
    /// A key already present is ignored, so a repeated record leaves the first stat in place.
    /// Otherwise the passed key and ID overwrite the stat's own uniqueKey and uniqueID before it is
    /// stored.
    /// </summary>
    public void AddHero(long uniqueKey, int _heroID, ServerStat _stat)
    {
        if (IsAcquiredUnit(uniqueKey))
        {
            return;
        }

        _stat.uniqueKey = uniqueKey;
        _stat.uniqueID = _heroID;
        heroList.Add(uniqueKey, _stat);

        changedData = true;
    }

    /// <summary>
    /// Removes the hero from both containers so the view does not keep a hero that is gone; the
    /// view scan stops at the first entry with that key.
    /// </summary>
    public void RemoveHero(long uniqueKey)
    {
        if (!IsAcquiredUnit(uniqueKey))
            return;

        heroList.Remove(uniqueKey);
        for (int i = 0; i < sortedHeroList.Count; i++)
        {
            if (sortedHeroList[i].uniqueKey == uniqueKey)
            {
                sortedHeroList.RemoveAt(i);
                break;
            }
        }

        changedData = true;
    }

    /// <summary>
    /// Replaces the stored reference only for an owned key and returns false for any other key;
    /// sortedHeroList keeps the previous object until it is rebuilt.
    /// </summary>
    public bool SetHeroStat(long uniqueKey, ServerStat _stat)
    {
        if (!IsAcquiredUnit(uniqueKey))
        {
            return false;
        }

        changedData = true;
        heroList[uniqueKey] = _stat;
        return true;
    }

    /// <summary>
    /// Returns null for keys not owned; the filter loops pass keys taken from heroList itself, so
    /// their lookups always find a record.
    /// </summary>
    public ServerStat GetHeroServerStat(long uniqueKey)
    {
        if (!IsAcquiredUnit(uniqueKey))
            return null;

        return heroList[uniqueKey];
    }

    public bool IsAcquiredUnit(long uniqueKey)
    {
        if (heroList.ContainsKey(uniqueKey))
            return true;

        return false;
    }



    /// <summary>
    /// Only stores the direction; it takes effect at the next SortHeroList overload that does not
    /// take a direction argument.
    /// </summary>
    public void SetHighToLow(bool HighToLow = true)
    {
        _isHighToLow = HighToLow;
    }


    /// <summary>
    /// Forwards with the stored sort key and direction.
    /// </summary>
    public void ReSetSortList(Condition condision, int group = 0, int materialHero = -1)
    {
        ReSetSortList(condision, sortType, _isHighToLow, group, materialHero);
    }

    /// <summary>
    /// Records the condition, empties the view and refills it with the matching filter; the result
    /// is not ordered, so a SortHeroList call normally follows.
    /// </summary>
    public void ReSetSortList(Condition condision, ClientGameDefine.OrederType _sortType, bool _ascendingOrder = true, int group = 0, int materialHero = -1)
    {
        _heroShowCondition = condision;
        exceptionSort = false;
        sortedHeroList.Clear();
        switch (_heroShowCondition)
        {
            case Condition.NONE:
                GetUnitList();
                break;
            case Condition.NONE_NOTEXP_NOTSKILL:
                GetUnitList_NOTEXP_NOTSKILL();
                break;
            case Condition.NONE_EXP:
                GetUnitList_EXP();
                break;
            case Condition.SAMEGROUP_SKILL:
                 GetSameGroupUnitList(group);
                 break;
            case Condition.MAXLEVEL_NOTMAXSTAR_NOTEXP_NOTSKILL:
                GetMaxLevelNotMaxStarUnitList();
                 break;
             case Condition.MAXSTAR_NOMAXSLOT:
                  GetMaxStarNoMaxSlotUnitList();
                  break;
             case Condition.MAXLEVEL_MAXSTAR_NOTEXP_NOTSKILL:
                GetMaxLevelStarUnitList();
                 break;
             case Condition.MAXSTAR_SAMEGROUP:
                GetStarSameGroupUnitList(group);
                 break;

             // Conditions without their own case, such as MAXSTAR, fall back to the full
             // unfiltered list.
             default:
                 GetUnitList();
                 break;
         }
    }

    /// <summary>
    /// Fills in the stored direction and, through the next overload, the stored sort key.
    /// </summary>
    public void SortHeroList(List<long> excludeList = null)
    {
        SortHeroList(_isHighToLow, excludeList);
    }

    public void SortHeroList(bool _isHighToLow, List<long> excludeList = null)
    {
        SortHeroList(sortType, _isHighToLow, excludeList);
    }

    /// <summary>
    /// Stores the key and direction for later calls, removes excluded keys from the view, reorders
    /// it with a chain of LINQ keys chosen by the sort type, and can then move the current deck to
    /// the front. LINQ ordering is stable, so heroes tied on every key keep their previous order,
    /// and a sort type matching no branch leaves the order unchanged.
    /// </summary>
    public void SortHeroList(
        ClientGameDefine.OrederType _sortType,
        bool _isHighToLow = true,
        List<long> excludeList = null,
        bool deckFront = false)
    {
        this.sortType = _sortType;
        this._isHighToLow = _isHighToLow;

        // Each excluded key removes at most one entry, the first match; the inner loop breaks
        // right after RemoveAt, so it never walks the shifted indices.
        if (excludeList != null && sortedHeroList.Count > 0)
        {
            for (int i = 0; i < excludeList.Count; i++)
            {
                for (int j = 0; j < sortedHeroList.Count; j++)
                {
                    if (excludeList[i] == sortedHeroList[j].uniqueKey)
                    {
                        sortedHeroList.RemoveAt(j);
                        break;
                    }
                }
            }
        }

        // Kind leads with GROUP_ID, which runs ascending for high-to-low and descending otherwise,
        // opposite to the starRank, level, TYPE and battle power tie-breakers that follow.
        if (_sortType == ClientGameDefine.OrederType.Kind)
        {
            if (!_isHighToLow)
            {
                sortedHeroList = sortedHeroList
                    .OrderByDescending(a => a.GetValueByRecod(FieldHero.FIELD.GROUP_ID))
                    .ThenBy(a => a.starRank)
                    .ThenBy(a => a.level)
                    .ThenBy(a => a.GetValueByRecod(FieldHero.FIELD.TYPE))
                    .ThenByDescending(a => a.GetAttributeType())
                    .ThenBy(a => a.GetStat(StatType.BattlePower)).ToList();
            }
            else
            {
                sortedHeroList = sortedHeroList
                    .OrderBy(a => a.GetValueByRecod(FieldHero.FIELD.GROUP_ID))
                    .ThenByDescending(a => a.starRank)
                    .ThenByDescending(a => a.level)
                    .ThenByDescending(a => a.GetValueByRecod(FieldHero.FIELD.TYPE))
                    .ThenBy(a => a.GetAttributeType())
                    .ThenByDescending(a => a.GetStat(StatType.BattlePower)).ToList();
            }
        }
        else if (_sortType == ClientGameDefine.OrederType.kind)
        {
            // kind leads with the TYPE column and keeps GROUP_ID as the final tie-breaker, running
            // opposite to the numeric keys.
            if (!_isHighToLow)
            {
                sortedHeroList = sortedHeroList
                    .OrderBy(a => a.GetValueByRecod(FieldHero.FIELD.TYPE))
                    .ThenBy(a => a.starRank)
                    .ThenBy(a => a.level)
                    .ThenByDescending(a => a.GetAttributeType())
                    .ThenBy(a => a.GetStat(StatType.BattlePower))
                    .ThenByDescending(a => a.GetValueByRecod(FieldHero.FIELD.GROUP_ID)).ToList();
            }
            else
            {
                sortedHeroList = sortedHeroList
                    .OrderByDescending(a => a.GetValueByRecod(FieldHero.FIELD.TYPE))
                    .ThenByDescending(a => a.starRank)
                    .ThenByDescending(a => a.level)
                    .ThenBy(a => a.GetAttributeType())
                    .ThenByDescending(a => a.GetStat(StatType.BattlePower))
                    .ThenBy(a => a.GetValueByRecod(FieldHero.FIELD.GROUP_ID)).ToList();
            }
        }
        else if (_sortType == ClientGameDefine.OrederType.Grade)
        {
            // Example for high-to-low: heroes at star 5 level 30, star 5 level 40 and star 6 level
            // 1 come out as star 6 level 1, star 5 level 40, then star 5 level 30.
            if (!_isHighToLow)
            {
                sortedHeroList = sortedHeroList
                    .OrderBy(a => a.starRank)
                    .ThenBy(a => a.level)
                    .ThenBy(a => a.GetValueByRecod(FieldHero.FIELD.TYPE))
                    .ThenByDescending(a => a.GetAttributeType())
                    .ThenBy(a => a.GetStat(StatType.BattlePower))
                    .ThenByDescending(a => a.GetValueByRecod(FieldHero.FIELD.GROUP_ID)).ToList();
            }
            else
            {
                sortedHeroList = sortedHeroList
                    .OrderByDescending(a => a.starRank)
                    .ThenByDescending(a => a.level)
                    .ThenByDescending(a => a.GetValueByRecod(FieldHero.FIELD.TYPE))
                    .ThenBy(a => a.GetAttributeType())
                    .ThenByDescending(a => a.GetStat(StatType.BattlePower))
                    .ThenBy(a => a.GetValueByRecod(FieldHero.FIELD.GROUP_ID)).ToList();
            }
        }
        else if (_sortType == ClientGameDefine.OrederType.Level)
        {
            // Level swaps the first two keys of Grade: level leads and starRank breaks ties.
            if (!_isHighToLow)
            {
                sortedHeroList = sortedHeroList
                    .OrderBy(a => a.level)
                    .ThenBy(a => a.starRank)
                    .ThenBy(a => a.GetValueByRecod(FieldHero.FIELD.TYPE))
                    .ThenByDescending(a => a.GetAttributeType())
                    .ThenBy(a => a.GetStat(StatType.BattlePower))
                    .ThenByDescending(a => a.GetValueByRecod(FieldHero.FIELD.GROUP_ID)).ToList();
            }
            else
            {
                sortedHeroList = sortedHeroList
                    .OrderByDescending(a => a.level)
                    .ThenByDescending(a => a.starRank)
                    .ThenByDescending(a => a.GetValueByRecod(FieldHero.FIELD.TYPE))
                    .ThenBy(a => a.GetAttributeType())
                    .ThenByDescending(a => a.GetStat(StatType.BattlePower))
                    .ThenBy(a => a.GetValueByRecod(FieldHero.FIELD.GROUP_ID)).ToList();
            }
        }
        else if (_sortType == ClientGameDefine.OrederType.Attribute)
        {
            // Here TYPE and GROUP_ID both run ascending for high-to-low, while attribute type,
            // starRank, level and battle power run descending; the low-to-high branch flips each
            // of them.
            if (!_isHighToLow)
            {
                sortedHeroList = sortedHeroList
                    .OrderBy(a => a.GetAttributeType())
                    .ThenBy(a => a.starRank)
                    .ThenBy(a => a.level)
                    .ThenByDescending(a => a.GetValueByRecod(FieldHero.FIELD.TYPE))
                    .ThenBy(a => a.GetStat(StatType.BattlePower))
                    .ThenByDescending(a => a.GetValueByRecod(FieldHero.FIELD.GROUP_ID)).ToList();
            }
            else
            {
                sortedHeroList = sortedHeroList
                    .OrderByDescending(a => a.GetAttributeType())
                    .ThenByDescending(a => a.starRank)
                    .ThenByDescending(a => a.level)
                    .ThenBy(a => a.GetValueByRecod(FieldHero.FIELD.TYPE))
                    .ThenByDescending(a => a.GetStat(StatType.BattlePower))
                    .ThenBy(a => a.GetValueByRecod(FieldHero.FIELD.GROUP_ID)).ToList();
            }
        }

        // Moves the current deck's heroes to the front in the order UnitDeckManager lists them. A
        // deck hero is inserted even when the filter or excludeList had left it out, and a deck
        // key no longer owned is skipped because GetHeroServerStat returns null.
        if (deckFront)
        {
            List<ServerStat> lObj = new List<ServerStat>();
            List<long> lNo = UnitDeckManager.GetCurrentUnitList();

            // With no deck list the method returns here, keeping the ordering already applied.
            if (lNo == null)
                return;

            for (int i = 0; i < lNo.Count; i++)
            {
                ServerStat stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(lNo[i]);
                if (stat != null)
                {
                    lObj.Add(stat);

                    // Taking out the existing entry first keeps the hero from appearing twice once
                    // the deck block is inserted.
                    if (sortedHeroList.Contains(stat))
                        sortedHeroList.Remove(stat);
                }
            }

            if (lObj.Count > 0)
                sortedHeroList.InsertRange(0, lObj);
        }


    }
    /// <summary>
    /// Empties both containers when the singleton object is destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        ClearData();
    }

    /// <summary>
    /// Leaves changedData, the slot expansion ID and the stored sort settings as they are.
    /// </summary>
    public void ClearData()
    {
        heroList.Clear();
        sortedHeroList.Clear();
    }

    #region GLOBAL METHODS

    //==============================    Hero Enchant

    private HeroEnchantReq heroEnchantCall_;
    /// <summary>
    /// Registers RecvHeroEnchant for the reply before sending so the reply is routed to it. The
    /// packet carries the hero key, a byte count and then one long per material; Convert.ToByte
    /// throws OverflowException above 255 materials, after the wait indicator is already shown.
    /// </summary>
    public void SendHeroEnchantReq(long heroKey, List<long> listMaterial, HeroEnchantReq callFunc)
    {
        // The callback sits in one field, so a second request sent before the first reply replaces
        // it and that reply runs the newer callback.
        heroEnchantCall_ = callFunc;

        ISingletonDontDestroy<Main>.Instance.ShowWait();
        Net.Instance.AddNetworkFunction((ushort)MSG_SC_ID.MSG_RECV_SUPPORT_ENCHANT, RecvHeroEnchant);
        ClientNetwork.PacketSend send = Net.Instance.GetPacketSend((ushort)MSG_CS_ID.MSG_SEND_SUPPORT_ENCHANT);
        byte cardCount = Convert.ToByte(listMaterial.Count);
        send.Add(ref heroKey);
        send.Add(ref cardCount);
        long listitem = 0;
        for (int i = 0; i < listMaterial.Count; i++)
        {
            listitem = listMaterial[i];
            send.Add(ref listitem);
        }
        Net.Instance.SendPacket(send);
    }

    /// <summary>
    /// Each Recv handler hides the wait indicator first, so a null packet or a failure code still
    /// clears it. Fields are parsed in the order the server wrote them: result code, then key,
    /// level, experience and the success byte.
    /// </summary>
    public bool RecvHeroEnchant(ClientNetwork.PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();

        if (packet == null)
            return false;

        short nReturn = 0;
        packet.parse(ref nReturn);
        // A code other than OK is shown to the player by its enum name and the callback is not
        // run.
        if (nReturn != (int)EN_MESSAGE_FLAG.FLAG.OK)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)nReturn).ToString(), false);
            return false;
        }
        else
        {
            long key = 0;
            byte level = 0;
            uint exp = 0;
            byte success = 0;
            packet.parse(ref key);
            packet.parse(ref level);
            packet.parse(ref exp);
            packet.parse(ref success);
            // Only the callback receives the new level and experience; this handler does not write
            // them into heroList.
            heroEnchantCall_(key, level, exp, success);
        }

        return true;
    }

    //============================== Hero Sell
    private HeroSellReq heroSellCall_;
    /// <summary>
    /// Same layout as the enchant request without the leading hero key: a byte count followed by
    /// one long per hero, with the same 255 limit.
    /// </summary>
    public void SendHeroSellReq(List<long> materialHeros, HeroSellReq callFunc)
    {
        heroSellCall_ = callFunc;

        ISingletonDontDestroy<Main>.Instance.ShowWait();

        Net.Instance.AddNetworkFunction((ushort)MSG_SC_ID.MSG_RECV_REQ_SELL_HERO, RecvHeroSell);
        PacketSend send = Net.Instance.GetPacketSend((ushort)MSG_CS_ID.MSG_SEND_REQ_SELL_HERO);
        byte cardCount = Convert.ToByte(materialHeros.Count);
        send.Add(ref cardCount);
        long listitem = 0;
        for (int i = 0; i < materialHeros.Count; i++)
        {
            listitem = materialHeros[i];
            send.Add(ref listitem);
        }
        Net.Instance.SendPacket(send);
    }

    public bool RecvHeroSell(PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();

        if (packet == null)
            return false;

        short nReturn = 0;
        packet.parse(ref nReturn);
        if (nReturn != (int)EN_MESSAGE_FLAG.FLAG.OK)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)nReturn).ToString(), false);
            return false;
        }
        else
            heroSellCall_();
        return true;
    }
    //==============================    Hero Evolve

    private HeroHeroEvolveReq heroEvolveCall_;
    private ServerStat heroEvolve_stat;

    /// <summary>
    /// Keeps the stat object so the reply handler can update it in place; only its uniqueKey goes
    /// into the packet.
    /// </summary>
    public void SendHeroEvolveReq(ServerStat stat, HeroHeroEvolveReq callFunc)
    {
        heroEvolve_stat = stat;
        heroEvolveCall_ = callFunc;

        ISingletonDontDestroy<Main>.Instance.ShowWait();
        Net.Instance.AddNetworkFunction((ushort)MSG_SC_ID.MSG_RECV_REQ_UPGRADE_HERO, RecvHeroEvolve);
        ClientNetwork.PacketSend send = Net.Instance.GetPacketSend((ushort)MSG_CS_ID.MSG_SEND_REQ_UPGRADE_HERO);
        send.Add(ref stat.uniqueKey);
        Net.Instance.SendPacket(send);
    }

    public bool RecvHeroEvolve(ClientNetwork.PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null)
            return false;

        short nReturn = 0;
        packet.parse(ref nReturn);
        if (nReturn != (int)EN_MESSAGE_FLAG.FLAG.OK)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)nReturn).ToString(), false);
            return false;
        }
        else
        {
            long heroKey = 0;
            ushort miHeroID = 0;
            byte rank = 0;
            byte level = 0;
            uint exp = 0;

            packet.parse(ref heroKey);
            packet.parse(ref miHeroID);
            packet.parse(ref rank);
            packet.parse(ref level);
            packet.parse(ref exp);

            // A zero key or hero ID skips both the update and the callback while still returning
            // true. The new ID comes from the EVOLUTION_ID column of the current ID's row, so
            // uniqueID must still hold the pre-evolution ID when that lookup runs.
            if (heroKey != 0 && miHeroID != 0)
            {
                heroEvolve_stat.level = level;
                heroEvolve_stat.experience = exp;
                heroEvolve_stat.starRank = rank;
                heroEvolve_stat.uniqueID = ClientTableDataBaseDefine.Hero.GetintColumn(heroEvolve_stat.uniqueID, FieldHero.FIELD.EVOLUTION_ID);

                // The key parsed from the reply selects the dictionary entry, and SetHeroStat
                // ignores it if that hero is not owned; the callback runs either way.
                ISingletonDontDestroy<AcquiredUnitList>.Instance.SetHeroStat(heroKey, heroEvolve_stat);

                heroEvolveCall_(heroEvolve_stat);
            }
        }
        return true;
    }

    //==============================    Hero Transcend
    private HeroTranscendReq heroTranscendCall_;
    private ServerStat heroTranscend_stat;
    /// <summary>
    /// Sends the target hero's key followed by the material hero's key.
    /// </summary>
    public void SendHeroTranscendReq(ServerStat stat, long materialKey, HeroTranscendReq callFunc)
    {
        heroTranscend_stat = stat;
        heroTranscendCall_ = callFunc;

        ISingletonDontDestroy<Main>.Instance.ShowWait();
        Net.Instance.AddNetworkFunction((ushort)MSG_SC_ID.MSG_RECV_REQ_TRANSCEND_HERO, RecvHeroTranscend);
        ClientNetwork.PacketSend send = Net.Instance.GetPacketSend((ushort)MSG_CS_ID.MSG_SEND_REQ_TRANSCEND_HERO);
        send.Add(ref stat.uniqueKey);
        send.Add(ref materialKey);
        Net.Instance.SendPacket(send);
    }

    public bool RecvHeroTranscend(ClientNetwork.PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null)
            return false;

        short nReturn = 0;
        packet.parse(ref nReturn);
        if (nReturn != (int)EN_MESSAGE_FLAG.FLAG.OK)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)nReturn).ToString(), false);
            return false;
        }
        else
        {
            long heroKey = 0;
            byte transcendOrder = 0;

            packet.parse(ref heroKey);
            packet.parse(ref transcendOrder);

            // Both the key and the new transcendence must be nonzero; otherwise nothing is updated
            // and no callback runs.
            if (heroKey != 0 && transcendOrder != 0)
            {
                heroTranscend_stat.transcendence = transcendOrder;

                ISingletonDontDestroy<AcquiredUnitList>.Instance.SetHeroStat(heroKey, heroTranscend_stat);

                heroTranscendCall_(heroTranscend_stat);
            }
        }
        return true;
    }

    //==============================    Finality Enchant
    private HeroFinalityEnchanReq heroFinalityEnchantCall_;
    private ServerStat heroFinalityEnchant_stat;
    /// <summary>
    /// Same request layout as transcend: target key, then material key, with the stat kept for the
    /// reply.
    /// </summary>
    public void SendHeroFinalityEnchant(ServerStat stat, long materialHero, HeroFinalityEnchanReq callFunc)
    {
        this.heroFinalityEnchant_stat = stat;
        this.heroFinalityEnchantCall_ = callFunc;

        ISingletonDontDestroy<Main>.Instance.ShowWait();
        Net.Instance.AddNetworkFunction((ushort)MSG_SC_ID.MSG_RECV_REQ_FINALITY_ENCHANT, RecvHeroFinalityEnchant);
        ClientNetwork.PacketSend send = Net.Instance.GetPacketSend((ushort)MSG_CS_ID.MSG_SEND_REQ_FINALITY_ENCHANT);
        send.Add(ref stat.uniqueKey);
        send.Add(ref materialHero);
        Net.Instance.SendPacket(send);
    }

    public bool RecvHeroFinalityEnchant(ClientNetwork.PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();

        if (packet == null)
            return false;

        short nReturn = 0;
        packet.parse(ref nReturn);
        if (nReturn != (int)EN_MESSAGE_FLAG.FLAG.OK)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)nReturn).ToString(), false);
            return false;
        }
        else
        {
            long heroKey = 0;
            byte slotcount = 0;

            packet.parse(ref heroKey);
            packet.parse(ref slotcount);

            // Only the key is checked here, so a slot count of 0 from the server is still applied.
            if (heroKey != 0)
            {

                heroFinalityEnchant_stat.currentItemSlotCount = slotcount;
                ISingletonDontDestroy<AcquiredUnitList>.Instance.SetHeroStat(heroKey, heroFinalityEnchant_stat);
                heroFinalityEnchantCall_(heroFinalityEnchant_stat);
            }
        }
        return true;
    }

    //============================== Skill Enchant
    private HeroSkillEnchantReq heroSkillEnchantReqCall_;
    private ServerStat heroSkillEnchant_stat;
    /// <summary>
    /// Same request layout as transcend and finality enchant, with the stat kept for the reply.
    /// </summary>
    public void SendHeroSkillEnchantReq(ServerStat stat, long materialHero, HeroSkillEnchantReq callFunc)
    {
        heroSkillEnchant_stat = stat;
        heroSkillEnchantReqCall_ = callFunc;

        ISingletonDontDestroy<Main>.Instance.ShowWait();
        Net.Instance.AddNetworkFunction((ushort)MSG_SC_ID.MSG_RECV_REQ_SKILL_ENCHANT, RecvHeroSkillEnchant);

        ClientNetwork.PacketSend send = Net.Instance.GetPacketSend((ushort)MSG_CS_ID.MSG_SEND_REQ_SKILL_ENCHANT);
        send.Add(ref stat.uniqueKey);
        send.Add(ref materialHero);
        Net.Instance.SendPacket(send);
    }

    public bool RecvHeroSkillEnchant(ClientNetwork.PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();

        if (packet == null)
            return false;

        short nReturn = 0;
        packet.parse(ref nReturn);
        if (nReturn != (int)EN_MESSAGE_FLAG.FLAG.OK)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)nReturn).ToString(), false);
            return false;
        }
        else
        {
            long heroKey = 0;
            byte slotIndex = 0;
            ushort skillIndex = 0;

            packet.parse(ref heroKey);
            packet.parse(ref slotIndex);
            packet.parse(ref skillIndex);

            // The slot index from the reply indexes skillIndex directly, and it is also passed to
            // the callback so the caller knows which slot changed.
            if (heroKey != 0)
            {
                heroSkillEnchant_stat.skillIndex[slotIndex] = skillIndex;

                ISingletonDontDestroy<AcquiredUnitList>.Instance.SetHeroStat(heroKey, heroSkillEnchant_stat);
                heroSkillEnchantReqCall_(heroSkillEnchant_stat, slotIndex);
            }
        }
        return true;
    }
    #endregion

    #region MessageHandler

    //  Message Reciever and Handler
    public static bool RecvHeroList(ClientNetwork.PacketRecv packet)
    {
        // Handles one page of the owned-hero list: result code, a page byte, a hero count, then
        // that many hero records decoded in sequence from the same packet.
        short nRet = 0;
        packet.parse(ref nRet);
        if (nRet != (int)EN_MESSAGE_FLAG.FLAG.OK)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)nRet).ToString(), false);
            return false;
        }

        byte packetCount = 0;
        short heroCount = 0;
        packet.parse(ref packetCount);
        packet.parse(ref heroCount);

        // A zero or negative count decodes nothing but still runs the page-end step below.
        if (heroCount > 0)
        {
            for (int i = 0; i < heroCount; ++i)
            {
                ProcessHeroInfoPacket(packet);
            }
        }


        if (packetCount == 1)  //마지막 메세지일 경우
        {
            ISingletonDontDestroy<Main>.Instance.HideWait();

            if (AccountDataManager.ackChecker.Contains((int)MSG_ID.RECV_MY_HERO_LIST))
                AccountDataManager.ackChecker.Remove((int)MSG_ID.RECV_MY_HERO_LIST);
        }
        else
        {
            // Earlier pages keep the wait indicator shown until the page whose byte equals 1
            // arrives.
            ISingletonDontDestroy<Main>.Instance.ShowWait();
        }

        return true;
    }

    /// <summary>
    /// Adds one hero from a single record; AddHero ignores a key already owned, so this cannot
    /// refresh an existing hero.
    /// </summary>
    public static bool RecvInsertHeroInfo(ClientNetwork.PacketRecv packet)
    {
        short nRet = 0;
        packet.parse(ref nRet);
        if (nRet != (int)EN_MESSAGE_FLAG.FLAG.OK)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)nRet).ToString(), false);
            return false;
        }

        ProcessHeroInfoPacket(packet);

        return true;
    }

    /// <summary>
    /// Removes the hero from both containers here and also from the deck through UnitDeckManager.
    /// </summary>
    public static bool RecvDeleteHeroInfo(ClientNetwork.PacketRecv packet)
    {
        short nRet = 0;
        packet.parse(ref nRet);
        if (nRet != (int)EN_MESSAGE_FLAG.FLAG.OK)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)nRet).ToString(), false);
            return false;
        }

        long uniquekey = 0;
        packet.parse(ref uniquekey);

        ISingletonDontDestroy<AcquiredUnitList>.Instance.RemoveHero(uniquekey);

        UnitDeckManager.RemoveUnit(uniquekey);
        return true;
    }

    #endregion

    /// <summary>
    /// Reads one hero record in fixed order: key, table ID, star rank, max star rank, level,
    /// experience, item slot count, transcendence, four skill indexes, the weapon key and six
    /// equipment keys. heroID arrives as a short and widens into uniqueID.
    /// </summary>
    private static void ProcessHeroInfoPacket(PacketRecv packet)
    {
        long heroKey = 0;
        short heroID = 0;
        byte rank = 0;
        byte maxStarRank = 0;
        byte level = 0;
        uint exp = 0;
        byte itemCount = 0;
        byte transcendence = 0;
        ushort[] skills = new ushort[4];
        long weaponKey = 0L;
        long[] uniqueID = new long[7];

        packet.parse(ref heroKey);
        packet.parse(ref heroID);
        packet.parse(ref rank);
        packet.parse(ref maxStarRank);
        packet.parse(ref level);
        packet.parse(ref exp);
        packet.parse(ref itemCount);
        packet.parse(ref transcendence);

        for (int i = 0; i < 4; ++i)
        {
            packet.parse(ref skills[i]);
        }

        packet.parse(ref weaponKey);

        for (int i = 0; i < 6; ++i)
        {
            packet.parse(ref uniqueID[i]);
        }

        ServerStat stat = new ServerStat();
        stat.uniqueKey = heroKey;
        stat.uniqueID = heroID;
        stat.starRank = rank;
        stat.maxStarRank = maxStarRank;
        stat.level = level;
        stat.experience = exp;
        stat.transcendence = transcendence;
        stat.currentItemSlotCount = itemCount;

        for (int i = 0; i < 4; ++i)
        {
            stat.skillIndex[i] = skills[i];
        }

        for (uint i = 0u; i < 6; ++i)
        {
            stat.equipmentUniqueKey[i] = uniqueID[i];
        }

        // The weapon key, read before the six equipment keys, is stored in the last slot, index 6,
        // after them.
        stat.equipmentUniqueKey[6] = weaponKey;

        // Passes the stat's own key and ID, which AddHero writes back unchanged before storing the
        // record.
        ISingletonDontDestroy<AcquiredUnitList>.Instance.AddHero(stat.uniqueKey, stat.uniqueID, stat);
    }


    public static void HeroSlotBuy()
    {
        int pieCost = 0;
        if (pieCost == 0)
            return;

        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
          , Localization.Get("Notice")
          , Localization.Get("msg_heroinven_Expand")
          , null
        , null, null, null, ClientGameDefine.IconType.None,0, string.Empty,HeroSlotBuyPopup);

    }

    private static void HeroSlotBuyPopup()
    {
        int pieCost = 0;

        if (AccountDataManager.garnet < pieCost)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
               , Localization.Get("Notice")
               , Localization.Get("msg_preparering")
               , null);

            return;
        }

        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
            , Localization.Get("Notice")
            , Localization.Get("msg_NotEnough_Garnet")
        , null
        , null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, GarnetBuyPopup);
    }

    private static void GarnetBuyPopup()
    {
        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                 , Localization.Get("Notice")
                 , Localization.Get("msg_preparering")
                 , null);
    }
}
