/*
 * Keeps the client's view of four laboratory research slots, their finish times and the recipes
 * the player owns, and exchanges laboratory packets with the server. Init registers the reply
 * handlers. Each Send method shows a wait indicator and posts a request, and its handler hides the
 * indicator and reads a result code. On success the handler parses slot records into SetSlot,
 * which stores each record and keeps the per-slot timer dictionaries in step with its state. UI
 * code reads this shared static state through the query methods, and recipes arrive as a bitset at
 * login and one at a time as research rewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ClientNetwork;

/// <summary>
/// Slot records, timers and recipes are static and shared by every caller; the singleton instance
/// registers the packet handlers through Init, and those handlers are instance methods.
/// </summary>
public class LaboratoryManager : ISingletonDontDestroy<LaboratoryManager>
{
	#region Static Methods
	/// <summary>
	/// A slot in STUDY_ING keeps its timers through SetSlot, and any slot in COMPLETE makes
	/// IsExistCompleteResearch return true.
	/// </summary>
	private const int SLOT_STATE_STUDY_ING = 4;
	private const int SLOT_STATE_COMPLETE = 5;

	/// <summary>
	/// Indexed by slot number with four entries; SetSlot ignores higher numbers, and
	/// GetResearchInfo falls back to entry 0 for indexes outside 0 to 3.
	/// </summary>
	private static LoadAdventureLaboratoryInfo[] researchList = new LoadAdventureLaboratoryInfo[4];
    /// <summary>
    /// Owned recipe ids, filled from the login bitset and from research rewards. Entries are only
    /// appended, so the order is ascending login ids followed by rewards in arrival order.
    /// </summary>
    private static List<uint> recipeList = new List<uint>();
    private static List<int> newRecipeList = new List<int>();
    /// <summary>
    /// Keyed by slot number, holding the local end time of each in-progress slot; the time queries
    /// treat a key's presence as meaning the slot has a timer.
    /// </summary>
    public static Dictionary<int, DateTime> researchEndTimeList = new Dictionary<int, DateTime>();
    /// <summary>
    /// Remaining time per slot as measured when SetTime ran, and not updated afterwards;
    /// GetResearchLeftTime recomputes from the end time instead.
    /// </summary>
    public static Dictionary<int, TimeSpan> researchTimeList = new Dictionary<int, TimeSpan>();
    protected override void OnDestroy()
    {
    }
	public static int OpenedResearchSlotCount { get; set; }
	/// <summary>
	/// Zero means no hero is waiting to research, and StartResearch refuses to send a request while
	/// it is zero.
	/// </summary>
	public static long ResearchStandByhHeroUniqueKey { get; set; }
	public static int ResearchStandByhHeroRank { get; set; }
	/// <summary>
	/// Slot index that StartResearch sends with the start request.
	/// </summary>
	public static int SelectedResearchSlot { get; set; }

	/// <summary>
	/// 초기화
	/// </summary>
	public void Init()
	{
		// Registers the packet handlers, so Init must have run before the replies to the Send
		// methods can reach this class.
		NetInit();
	}

	/// <summary>
	/// 상태 초기화
	/// </summary>
	public static void Reset()
	{
		// Clears only the selection and slot-count values; slot records, timers and recipe lists
		// stay as they are.
		OpenedResearchSlotCount = 0;
		ResearchStandByhHeroUniqueKey = 0;
		ResearchStandByhHeroRank = 0;
		SelectedResearchSlot = 0;
	}

	/// <summary>
	/// Stores a slot record received from the server and updates that slot's timers. Slot numbers
	/// of 4 or more are dropped with no effect.
	/// </summary>
	public static void SetSlot(int _slotIndex, LoadAdventureLaboratoryInfo _researchInfo)
	{
		if (_slotIndex >= researchList.Length)
		{
			return;
		}

		researchList[_slotIndex] = _researchInfo;
		// Only in-progress slots refresh their timer. A slot that leaves the in-progress state
		// has its stored times removed, so the shortest-time checks no longer see it.
		if (_researchInfo.m_bySlotState == SLOT_STATE_STUDY_ING)
		{
			SetTime(_slotIndex, _researchInfo.m_trLaboratorEndTime);
		}
		else
		{
			researchEndTimeList.Remove(_slotIndex);
			researchTimeList.Remove(_slotIndex);
		}
	}

    /// <summary>
    /// Converts the server's TimeRecord into a local DateTime and stores both the end time and a
    /// snapshot of the remaining span. For example, an end of 12:10:00 recorded at 12:00:00 stores
    /// 10 minutes. The fields must form a valid date, or the DateTime constructor throws.
    /// </summary>
    private static void SetTime(int _slotIndex, TimeRecord _time)
    {
        // Uses the same 0 to 3 range as researchList; an out-of-range slot leaves both
        // dictionaries unchanged.
        if (_slotIndex < 0 || _slotIndex >= 4) return;
        DateTime time = new DateTime(_time.year, _time.month, _time.day, _time.hour, _time.minute, _time.second);

        if (!researchEndTimeList.ContainsKey(_slotIndex))
        {
            researchEndTimeList.Add(_slotIndex, time);
        }
        else
        {
            researchEndTimeList[_slotIndex] = time;
        }

        // This span is negative when the end time has already passed at the moment the record
        // arrives.
        TimeSpan sub = time - DateTime.Now;

        if (!researchTimeList.ContainsKey(_slotIndex))
        {
            researchTimeList.Add(_slotIndex, sub);
        }
        else
        {
            researchTimeList[_slotIndex] = sub;
        }
    }

    /// <summary>
    /// Returns the span stored by SetTime, which does not shrink as time passes; TimeSpan.MinValue
    /// marks a slot with no timer. Presence is checked on the end-time dictionary because SetTime
    /// and SetSlot add and remove keys in both dictionaries together.
    /// </summary>
    public static TimeSpan GetResearchTime(int _slotIndex)
    {
        if (researchEndTimeList.ContainsKey(_slotIndex))
        {
            return researchTimeList[_slotIndex];
        }
        return TimeSpan.MinValue;
    }

    /// <summary>
    /// Recomputes against DateTime.Now on every call. With an end of 12:10:00, a call at 12:04:00
    /// returns 6 minutes and a call at 12:11:00 returns minus 1 minute; TimeSpan.MinValue means no
    /// timer.
    /// </summary>
    public static TimeSpan GetResearchLeftTime(int _slotIndex)
    {
        if (researchEndTimeList.ContainsKey(_slotIndex))
        {
            DateTime now = DateTime.Now;
            DateTime end = researchEndTimeList[_slotIndex];

            TimeSpan sub = end - now;

            return sub;
        }

        return TimeSpan.MinValue;
    }

    /// <summary>
    /// Returns the smallest remaining span over all slots with a timer, which may be negative once
    /// one has passed, or TimeSpan.MaxValue when no slot has a timer. For example, ends 30 s and -5
    /// s away give -5 s.
    /// </summary>
    public static TimeSpan GetShortestResearchLeftTime()
    {
        TimeSpan shortest = TimeSpan.MaxValue;

        foreach(KeyValuePair<int,DateTime> pair in researchEndTimeList)
        {
            DateTime now = DateTime.Now;
            DateTime end = pair.Value;

            TimeSpan sub = end - now;
            
            if (shortest > sub)
            {
                shortest = sub;
            }
        }

        return shortest;
    }

	/// <summary>
	/// 완료된 연구가 있는지 체크
	/// </summary>
	/// <returns></returns>
	public static bool IsExistCompleteResearch()
	{
		// Returns true as soon as any slot is in the complete state or any timed slot's end has
		// passed, so an expired timer counts before the server marks the slot complete. The time
		// check covers all slots at once and does not depend on i.
		for (int i = 0; i < researchList.Length; ++i)
		{
			if (researchList[i].m_bySlotState == SLOT_STATE_COMPLETE)
			{
				return true;
			}

            if (GetShortestResearchLeftTime().TotalSeconds < 0)
            {
                return true;
            }
		}
		return false;
	}

	/// <summary>
	/// 연구 슬롯 상황 가져오기
	/// </summary>
	/// <returns></returns>
	public static int GetUnderResearchCount()
	{
		// Counts in-progress slots from the stored records, not from the timer dictionaries.
		var underResearchCount = 0;
		for (int i = 0; i < researchList.Length; ++i)
		{
			if (researchList[i].m_bySlotState == SLOT_STATE_STUDY_ING)
			{
				++underResearchCount;
			}
		}
		return underResearchCount;
	}

	/// <summary>
	/// ADVENTURELABORATORY_RATETABLE-ID
	/// </summary>
	/// <returns></returns>
	public static ushort GetResearchID()
	{
		ushort ret = 0;

		return ret;
	}

	/// <summary>
	/// ADVENTURELABORATORY_RATETABLE-ID
	/// </summary>
	/// <param name="_heroUniqueKey"></param>
	/// <returns></returns>
	public static ushort GetHeroEffectID(long _heroUniqueKey)
	{
		ushort ret = 0;

		return ret;
	}

	public static ushort GetHeroEffectID()
	{
		return GetHeroEffectID(ResearchStandByhHeroUniqueKey);
	}

	public static int GetResearchCost()
	{
		int ret = 0;

		return ret;
	}

	public static int GetResearchExp()
	{
		int ret = 0;
		return ret;
	}

	public static int GetResearchTime()
	{
		int ret = 0;
		return ret;
	}

	public static LoadAdventureLaboratoryInfo GetResearchInfo(int _index)
	{
		// An out-of-range index returns slot 0's record instead of throwing.
		if (_index < 0 || _index >= 4)
		{
			return researchList[0];
		}

		return researchList[_index];
	}

	public static bool IsRegisterdHero(long _heroID)
	{
		// The argument is cast to ushort before the comparison, so 65537 becomes 1 and matches a
		// slot whose hero id is 1.
		for (int i = 0; i < researchList.Length; ++i)
		{
			if (researchList[i].m_wHeroID == (ushort)_heroID)
			{
				return true;
			}
		}

		return false;
	}

	public static bool IsAcquireRecipe(int _recipeID)
    {
        // The list holds uint, so the int id is cast before the lookup.
        return recipeList.Contains((uint)_recipeID);
	}

    public static bool IsNewRecipe(int _recipeID)
    {
        return newRecipeList.Contains(_recipeID);
    }

    /// <summary>
    /// 연구 시작하기
    /// </summary>
    public static void StartResearch(ResearchStartPopup _researchStartPopup)
	{
		// The checks run in order and stop at the first failure with a notice popup. A waiting
		// hero must be chosen, then gold must cover the cost; only then is the request sent, and
		// the outcome arrives in RecvReserchStart.
		if (ResearchStandByhHeroUniqueKey == 0)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
				, Localization.Get("Notice")
				, Localization.Get("msg_RESEARCH_EMPTY_HERO_SLOT")
				, null
				, null
				, null
				, null
				, ClientGameDefine.IconType.None
				, 0
				, string.Empty
				, null);
			return;
		}

		if (AccountDataManager.gold < GetResearchCost())
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
				, Localization.Get("Notice")
				, Localization.Get("msg_NotEnoughMoney")
				, null
				, null
				, null
				, null
				, ClientGameDefine.IconType.None
				, 0
				, string.Empty
				, null);
			return;
		}
		// Nothing is changed locally here; the slot updates only when the server's reply is
		// parsed.
		SendReserchStart((ushort)SelectedResearchSlot, GetResearchID(), GetHeroEffectID());
	}

	public static string GetHeroEffectString(AdventureLaboratoryHeroEffectState.ADVENTURE_LABORATORY_HERO_EFFECT _effectType)
	{
		// Maps each hero effect type to its localization key; any other value returns the literal
		// text None, not a localized string.
		if (_effectType == AdventureLaboratoryHeroEffectState.ADVENTURE_LABORATORY_HERO_EFFECT.TIME_REDUCE)
		{
			return Localization.Get("TimeReduece");
		}
		else if (_effectType == AdventureLaboratoryHeroEffectState.ADVENTURE_LABORATORY_HERO_EFFECT.EXP_INCREASE)
		{
			return Localization.Get("IncreaseExp");
		}
		else if (_effectType == AdventureLaboratoryHeroEffectState.ADVENTURE_LABORATORY_HERO_EFFECT.IMMEDIATELY_GARNET_REDUCE)
		{
			return Localization.Get("ImmediatleyGarnetReduce");
		}
		else if (_effectType == AdventureLaboratoryHeroEffectState.ADVENTURE_LABORATORY_HERO_EFFECT.LAB_COST_REDUCE)
		{
			return Localization.Get("ResearchCostReduce");
		}

		return "None";
	}
    public static void TestSetting()
    {
        // Fills all four slots with sample data: slot 0 in state 3, slot 1 running with an end ten
        // seconds from now, and slots 2 and 3 complete.
        OpenedResearchSlotCount = 3;

        researchList[0].m_wSlotNumber = 0;
        researchList[0].m_bySlotState = 3;
        researchList[0].m_wHeroID = 1;

        researchList[1].m_wSlotNumber = 1;
        researchList[1].m_bySlotState = SLOT_STATE_STUDY_ING;
        researchList[1].m_wHeroID = 2;

        // Built field by field because SetTime takes the server's TimeRecord form. Fractions of a
        // second are dropped, so the end lands 9 to 10 seconds away.
        DateTime endTime = DateTime.Now.AddSeconds(10);
        TimeRecord endTimeRecord;
        endTimeRecord = new TimeRecord();
        endTimeRecord.year = (short)endTime.Year;
        endTimeRecord.month = (short)endTime.Month;
        endTimeRecord.day = (short)endTime.Day;
        endTimeRecord.hour = (short)endTime.Hour;
        endTimeRecord.minute = (short)endTime.Minute;
        endTimeRecord.second = (short)endTime.Second;

        // SetTime is called directly because researchList[1] was edited in place rather than
        // through SetSlot.
        SetTime(1, endTimeRecord);

        researchList[2].m_wSlotNumber = 2;
        researchList[2].m_bySlotState = SLOT_STATE_COMPLETE;
        researchList[2].m_wHeroID = 3;

        researchList[3].m_wSlotNumber = 3;
        researchList[3].m_bySlotState = SLOT_STATE_COMPLETE;
        researchList[3].m_wHeroID = 4;
    }

    #region Static Network Methods
    /// <summary>
    /// Each request id is answered on the next id up: 320 to 321, 312 to 313, 314 to 315, 316 to
    /// 317 and 318 to 319. Ids 322 and 337 are handled without a matching Send method in this
    /// class.
    /// </summary>
    private void NetInit()
    {
        //연구 슬롯 정보 요청
        Net.Instance.AddNetworkFunction(321, new _NetworkFunction(RecvEnterReq));
        //연구 시작 요청
        Net.Instance.AddNetworkFunction(313, new _NetworkFunction(RecvReserchStart));
        //연구 즉시 완료 요청
        Net.Instance.AddNetworkFunction(315, new _NetworkFunction(RecvCompleteImmediatley));
        //연구 완료 요청(시간 만료)
        Net.Instance.AddNetworkFunction(317, new _NetworkFunction(RecvReserchComplete));
        //연구칸 오픈 요청
        Net.Instance.AddNetworkFunction(319, new _NetworkFunction(RecvSlotOpen));
        //연구 슬롯 정보
        Net.Instance.AddNetworkFunction(322, new _NetworkFunction(RecvLaboratorySlotInfo));
        //게임 시작시 레시피 정보 수신.
        Net.Instance.AddNetworkFunction(337, new _NetworkFunction(RecvBinaryRecipeArrayAtLogin));
    }

    /// <summary>
    /// Handles slot info pushed by the server: a ushort count followed by that many slot records,
    /// each stored under its own m_wSlotNumber rather than the loop index.
    /// </summary>
    private bool RecvLaboratorySlotInfo(PacketRecv packet)
    {
        // The wait indicator is hidden before the null check, so a null packet does not leave it
        // showing.
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null) return false;

        ushort GamedSlotNum = 0;
        packet.parse<ushort>(ref GamedSlotNum);
        for (ushort i = 0; i < GamedSlotNum; ++i)
        {
            var researchInfo = new LoadAdventureLaboratoryInfo();
            packet.parse<LoadAdventureLaboratoryInfo>(ref researchInfo);  

            LaboratoryManager.SetSlot(researchInfo.m_wSlotNumber, researchInfo);
        }

        // The slots come at login too, before the laboratory's tab page has woken.
        if (LaboratoryTabPage.Instance != null)
            LaboratoryTabPage.Instance.RefreshAll();
        return true;
    }

	/// <summary>
	/// 연구 입장
	/// </summary>
	public static void SendEnterReq()
    {
        // The request has no payload; the wait indicator stays up until RecvEnterReq hides it.
        ISingletonDontDestroy<Main>.Instance.ShowWait();

		var packet = Net.Instance.GetPacketSend(320);
		Net.Instance.SendPacket(packet);
	}

	public static bool RecvEnterReq(PacketRecv packet)
	{
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null) return false;

        // Each reply handler starts with a signed result byte where 0 means success, and it reads
        // the remaining bytes only on success.
        sbyte result = 0;
        packet.parse<sbyte>(ref result);
        _SM_REP_ADVENTURE_LABORATORY_ENTER_FLAG.SM_REP_ADVENTURE_LABORATORY_ENTER enterRes = (_SM_REP_ADVENTURE_LABORATORY_ENTER_FLAG.SM_REP_ADVENTURE_LABORATORY_ENTER)result;
        
        if ((int)enterRes == 0)
        {
            // Uses the same count-then-records layout as RecvLaboratorySlotInfo.
            ushort GamedSlotNum = 0;
            packet.parse<ushort>(ref GamedSlotNum);
            for (ushort i = 0; i < GamedSlotNum; ++i)
            {
                var researchInfo = new LoadAdventureLaboratoryInfo();
                packet.parse<LoadAdventureLaboratoryInfo>(ref researchInfo);

                LaboratoryManager.SetSlot(researchInfo.m_wSlotNumber, researchInfo);
            }
            LaboratoryTabPage.Instance.RefreshAll();
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_ENTER_FLAG.SM_REP_ADVENTURE_LABORATORY_ENTER.UNKNOWN_ERROR)
        {
            // Only UNKNOWN_ERROR shows a popup here; other non-zero codes show nothing, and the
            // handler still returns true.
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Warning")
                            , Localization.Get("msg_unknown_error")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }
         
        return true;
	}

	/// <summary>
	/// 연구 개시
	/// </summary>
    public static void SendReserchStart(ushort _slotIndex, ushort _researchID, ushort _heroEffectID)
    {
        // The payload is three ushorts in this order: slot, research id, hero effect id.
        ISingletonDontDestroy<Main>.Instance.ShowWait();

		var packet = Net.Instance.GetPacketSend(312);
        packet.Add<ushort>(ref _slotIndex);
        packet.Add<ushort>(ref _researchID);
        packet.Add<ushort>(ref _heroEffectID);
		Net.Instance.SendPacket(packet);
	}

	private bool RecvReserchStart(PacketRecv packet)
	{
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null) return false;

        sbyte result = 0;
        packet.parse<sbyte>(ref result);
        _SM_REP_ADVENTURE_LABORATORY_START_FLAG.SM_REP_ADVENTURE_LABORATORY_START enterRes = (_SM_REP_ADVENTURE_LABORATORY_START_FLAG.SM_REP_ADVENTURE_LABORATORY_START)result;

        if ((int)enterRes == 0)
        {
            // A successful start returns one slot record; SetSlot then starts that slot's timer if
            // its state is in progress.
            var researchInfo = new LoadAdventureLaboratoryInfo();
            packet.parse<LoadAdventureLaboratoryInfo>(ref researchInfo);     

            LaboratoryManager.SetSlot(researchInfo.m_wSlotNumber, researchInfo);  
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_START_FLAG.SM_REP_ADVENTURE_LABORATORY_START.NOT_ENOUGH_CURRENCY)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Notice")
                            , Localization.Get("msg_NotEnoughMoney")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_START_FLAG.SM_REP_ADVENTURE_LABORATORY_START.INVALID_SLOT)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Warning")
                            , Localization.Get("msg_Invalid_Slot")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_START_FLAG.SM_REP_ADVENTURE_LABORATORY_START.UNKNOWN_ERROR)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Warning")
                            , Localization.Get("msg_unknown_error")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }
        return true;
	}

	/// <summary>
	/// 연구 완료(즉시 완료)
	/// </summary>
    public static void SendCompleteImmediatley(ushort _slotIndex, ushort _heroEffectID)
	{
        ISingletonDontDestroy<Main>.Instance.ShowWait();

		var packet = Net.Instance.GetPacketSend(314);
        packet.Add<ushort>(ref _slotIndex);
        packet.Add<ushort>(ref _heroEffectID);
        Net.Instance.SendPacket(packet);
	}

	private bool RecvCompleteImmediatley(PacketRecv packet)
	{
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null) return false;

        sbyte result = 0;
        packet.parse<sbyte>(ref result);
        _SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET enterRes = (_SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET)result;

        if ((int)enterRes == 0)
        {
            // Reward kind: 1 is followed by a list of item rewards and 2 by one recipe id, while
            // any other value adds nothing before the experience fields.
            sbyte isDuplicated = 0;
            packet.parse<sbyte>(ref isDuplicated);

            // If the popup page or its component is missing, the handler returns false here,
            // before the slot record is read.
            GameObject npage = UIPageManager.GetPage("ResearchCompletePopup", "UI_Popup");
            if (npage == null)
                return false;
            ResearchCompletePopup rcpopup = npage.GetComponent<ResearchCompletePopup>();
            if (rcpopup == null)
                return false;
            rcpopup.Reset();    //먼저 초기화 해주고 받아야함.

            if (isDuplicated == 1)
            {
                // Each entry is two uints, item type then count, both cast to int for the popup.
                ushort DuplicatedRewardCount = 0;
                packet.parse<ushort>(ref DuplicatedRewardCount);
                for (int i = 0; i < DuplicatedRewardCount; ++i)
                {
                    uint wItemType = 0;
                    uint dwCount = 0;
                    packet.parse<uint>(ref wItemType);
                    packet.parse<uint>(ref dwCount);

                    rcpopup.AddDuplicatedReward((int)wItemType, (int)dwCount);
                }
            }
            else if(isDuplicated == 2)//레시피
            {
                uint RecipeID = 0;
                packet.parse<uint>(ref RecipeID);
                rcpopup.SetGetRecipe((int)RecipeID);
                // The reward recipe is appended to recipeList, so IsAcquireRecipe reports it
                // without a new login.
                InsertRecipeIDReward(RecipeID);
            }

            // These three values are parsed only to move past them; the slot record that follows
            // is what updates the client state.
            uint GetExp = 0;
			sbyte SlotState = 0;
			ushort RankPoint = 0;

            var researchInfo = new LoadAdventureLaboratoryInfo();

			packet.parse<uint>(ref GetExp);
            packet.parse<sbyte>(ref SlotState);
            packet.parse<ushort>(ref RankPoint);

            packet.parse<LoadAdventureLaboratoryInfo>(ref researchInfo);

            // The popup appears after all rewards are added, and then the returned slot record
            // replaces the finished one.
            rcpopup.Show();
            LaboratoryManager.SetSlot(researchInfo.m_wSlotNumber, researchInfo);

            LaboratoryTabPage.Instance.RefreshAll();
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET.NOT_ENOUGH_CURRENCY)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Notice")
                            , Localization.Get("msg_NotEnoughMoney")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET.INVALID_SLOT)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Warning")
                            , Localization.Get("msg_Invalid_Slot")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET.INVALID_TIME)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Warning")
                            , Localization.Get("msg_Invalid_Time")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET.UNKNOWN_ERROR)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Warning")
                            , Localization.Get("msg_unknown_error")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }
        
        return true;
	}

	/// <summary>
	/// 연구 완료(시간 만료)
	/// </summary>
    public static void SendReserchComplete(ushort _slotIndex, ushort _heroEffectID)
	{
        // Same payload as SendCompleteImmediatley, slot then hero effect id, sent on request id
        // 316.
        ISingletonDontDestroy<Main>.Instance.ShowWait();

		var packet = Net.Instance.GetPacketSend(316);
        packet.Add<ushort>(ref _slotIndex);
        packet.Add<ushort>(ref _heroEffectID);
        Net.Instance.SendPacket(packet);
	}

	private bool RecvReserchComplete(PacketRecv packet)
	{
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null) return false;

        sbyte result = 0;
        packet.parse<sbyte>(ref result);
        _SM_REP_ADVENTURE_LABORATORY_COMPLETE_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE enterRes = (_SM_REP_ADVENTURE_LABORATORY_COMPLETE_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE)result;

        if ((int)enterRes == 0)
        {
            // The reply layout matches RecvCompleteImmediatley: reward kind, rewards, experience,
            // slot state, rank points, then the slot record.
            sbyte isDuplicated = 0;
            packet.parse<sbyte>(ref isDuplicated);

            GameObject npage = UIPageManager.GetPage("ResearchCompletePopup", "UI_Popup");
            if (npage == null)
                return false;
            ResearchCompletePopup rcpopup = npage.GetComponent<ResearchCompletePopup>();
            if (rcpopup == null)
                return false;
            rcpopup.Reset();    //먼저 초기화 해주고 받아야함.

            if (isDuplicated == 1)
            {
                ushort DuplicatedRewardCount = 0;
                packet.parse<ushort>(ref DuplicatedRewardCount);
                for (int i = 0; i < DuplicatedRewardCount; ++i)
                {
                    uint wItemType = 0;
                    uint dwCount = 0;
                    packet.parse<uint>(ref wItemType);
                    packet.parse<uint>(ref dwCount);

                    rcpopup.AddDuplicatedReward((int)wItemType, (int)dwCount);
                }
            }
            else if (isDuplicated == 2)//레시피
            {
                uint RecipeID = 0;
                packet.parse<uint>(ref RecipeID);
                rcpopup.SetGetRecipe((int)RecipeID);
                InsertRecipeIDReward(RecipeID);
            }
            

            uint GetExp = 0;
            sbyte SlotState = 0;
            ushort RankPoint = 0;
            
            var researchInfo = new LoadAdventureLaboratoryInfo();

            packet.parse<uint>(ref GetExp);          
            packet.parse<sbyte>(ref SlotState);          
            packet.parse<ushort>(ref RankPoint);          

            packet.parse<LoadAdventureLaboratoryInfo>(ref researchInfo);

            rcpopup.Show();
            LaboratoryManager.SetSlot(researchInfo.m_wSlotNumber, researchInfo);

            LaboratoryTabPage.Instance.RefreshAll();
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_COMPLETE_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE.NOT_ENOUGH_CURRENCY)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Notice")
                            , Localization.Get("msg_NotEnoughMoney")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_COMPLETE_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE.INVALID_SLOT)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Warning")
                            , Localization.Get("msg_Invalid_Slot")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_COMPLETE_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE.INVALID_TIME)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Warning")
                            , Localization.Get("msg_Invalid_Time")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_COMPLETE_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE.UNKNOWN_ERROR)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Warning")
                            , Localization.Get("msg_unknown_error")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }

        

        return true;
	}

	/// <summary>
	/// 연구 슬롯 오픈
	/// </summary>
	public static void SendSlotOpen(ushort _slotIndex)
	{
        // Asks the server to open the given slot; the success reply carries the opened slot's
        // record.
        ISingletonDontDestroy<Main>.Instance.ShowWait();

        var packet = Net.Instance.GetPacketSend(318);
        packet.Add<ushort>(ref _slotIndex);
        Net.Instance.SendPacket(packet);
	}

	private bool RecvSlotOpen(PacketRecv packet)
	{
        ISingletonDontDestroy<Main>.Instance.HideWait();
        if (packet == null) return false;

        sbyte result = 0;
        packet.parse<sbyte>(ref result);
        _SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN_FLAG.SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN enterRes = (_SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN_FLAG.SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN)result;

        if ((int)enterRes == 0)
        {
            var researchInfo = new LoadAdventureLaboratoryInfo();

            // The new record takes over the slot, and its state decides whether SetSlot keeps a
            // timer for it.
            packet.parse<LoadAdventureLaboratoryInfo>(ref researchInfo);

            LaboratoryManager.SetSlot(researchInfo.m_wSlotNumber, researchInfo);

            LaboratoryTabPage.Instance.RefreshAll();
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN_FLAG.SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN.NOT_ENOUGH_CURRENCY)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Notice")
                            , Localization.Get("msg_NotEnoughMoney")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN_FLAG.SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN.INVALID_SLOT)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Warning")
                            , Localization.Get("msg_Invalid_Slot")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }
        else if (enterRes == _SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN_FLAG.SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN.UNKNOWN_ERROR)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton
                            , Localization.Get("Warning")
                            , Localization.Get("msg_unknown_error")
                            , null
                            , null
                            , null
                            , null
                            , ClientGameDefine.IconType.None
                            , 0
                            , string.Empty
                            , null);
        }
        
        return true;
	}

	/// <summary>
	/// Splits a recipe id into a 32-bit word index and a bit position within that word; rResultMask
	/// receives the bit position, not a mask. For example, id 37 gives word 1 and bit 5, since 37 -
	/// 1 * 32 = 5.
	/// </summary>
	private bool GetArrBitMask(uint dwIndex, ref uint rResultMask, ref uint rResultArrayIndex)
	{
		rResultArrayIndex = dwIndex / 32;
		rResultMask = dwIndex - (rResultArrayIndex * 4 * 8);

		return true;
	}

	/// <summary>
	/// Returns true when every bit set in Value is also set in BitMask, so a single-bit Value tests
	/// that one bit; a Value of 0 always passes.
	/// </summary>
	private bool IsTrueMask(uint Value, uint BitMask)
	{
		if (((Value) & (BitMask)) == Value)
			return true;

		return false;
	}

	/// <summary>
	/// Tests whether the recipe's bit is set in the login bitset. For example, id 37 checks
	/// RecipeArr[1] &amp; 32, which is bit 5 of word 1.
	/// </summary>
	private bool IsCheckRecipeHave(uint RecipeUID, uint[] RecipeArr)
	{
		uint max = 0;
		uint Before = 0;

		uint test = 0;
		uint test2 = 0;

		GetArrBitMask(RecipeUID, ref max, ref Before);
		test = max;
		test2 = Before;

		return IsTrueMask(((uint)1 << (int)test), (uint)RecipeArr[test2]);
	}

	/// <summary>
	/// Scans ids 0 to 959, which is 30 words of 32 bits, and appends each owned id in ascending
	/// order. RecipeArr needs at least 30 entries, because id 959 reads word 29.
	/// </summary>
	private void InsertRecipeIDLogin(uint[] RecipeArr)
	{
		for(uint inum = 0; inum < 960; ++inum)
		{
			if (IsCheckRecipeHave(inum, RecipeArr) == true)
			{
                recipeList.Insert(recipeList.Count, inum);			
			}
		}
	}

	private void InsertRecipeIDReward(uint RecipeID)
	{
        // Inserting at Count appends to the end, the same as Add.
        recipeList.Insert(recipeList.Count, RecipeID);
	}

	/// <summary>
	/// The login payload is a ushort word count followed by that many uint words of recipe bits,
	/// which are then expanded into ids.
	/// </summary>
	private bool RecvBinaryRecipeArrayAtLogin(PacketRecv packet)
	{
		ushort len = 0;

		packet.parse<ushort>(ref len);

		uint[] RecipeArr = new uint[len];

		for (int i = 0; i < len; ++i)
		{
			packet.parse<uint>(ref RecipeArr[i]);
		}

		InsertRecipeIDLogin(RecipeArr);

		return true;
	}

    #endregion

    #endregion
}
