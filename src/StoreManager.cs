/*
 * Keeps per-store-UID entries for timed store items in a dictionary. Each entry holds a state
 * flag, the client buy-time info and a remaining-time DateTime. The AddPeriodItem overloads first
 * confirm the UID exists in the Store table, then insert or replace the entry. The getters and
 * SetItemState look entries up by UID and return false when the UID is absent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StoreManager : ISingletonDontDestroy<StoreManager>
{
	protected override void OnDestroy()
	{
		timeItems_.Clear();
	}

	public class ItemInfo
	{
		public StoreBuyItemState.FLAG flag;
		public DateTime leftTime;
		public ClientStoreBuyTimeInfo info;

		/// <summary>
		/// Sets leftTime only when the date fields pass the range checks and the UID is in the
		/// Store table. Otherwise leftTime keeps its current value, which is the DateTime default
		/// for a new ItemInfo.
		/// </summary>
		public void LeftTime(int tdbUID, TimeRecord time)
		{
			if(time.year < 1)
				return;

			if(time.month < 1 || time.month > 12)
				return;

			if(time.day < 1 || time.month > 31)
				return;

			if(time.hour > 24)
				return;

			if(time.hour > 60)
				return;

			if(!ClientTableDataBaseDefine.Store.Check(tdbUID))
				return;

			// The DateTime constructor throws if a field is still out of range after the checks
			// above.
			this.leftTime = new DateTime(time.year, time.month, time.day, time.hour, time.minute, time.second);
		}
	}

	private Dictionary<int, ItemInfo> timeItems_ = new Dictionary<int, ItemInfo>();

	public bool AddPeriodItem(LoadDBStoreBuyTimeItemInfo storeItemInfo)
	{
		int id = storeItemInfo.m_usStoreUID;

		if(!ClientTableDataBaseDefine.Store.Check(storeItemInfo.m_usStoreUID))
			return false;

		ItemInfo info = new ItemInfo();

		// An existing UID has its entry replaced rather than merged.
		if(timeItems_.ContainsKey(id))
			timeItems_[id] = info;
		else 
			timeItems_.Add(storeItemInfo.m_usStoreUID, info);

		return true;
	}

	public bool AddPeriodItem(int storeUID, StoreBuyItemState.FLAG flag, ClientStoreBuyTimeInfo storeItemInfo)
	{
		if(!ClientTableDataBaseDefine.Store.Check(storeUID))
			return false;

		ItemInfo info = new ItemInfo();

		info.info = storeItemInfo;
		info.flag = flag;
		// The flag and info are assigned before the time conversion, so they are kept even when
		// LeftTime returns early.
		info.LeftTime(storeUID, storeItemInfo.m_leftTime);

		if(timeItems_.ContainsKey(storeUID))
			timeItems_[storeUID] = info;
		else
			timeItems_.Add(storeUID, info);

		return true;
	}

	public bool GetItem(int UID, ref ItemInfo info)
	{
		if(timeItems_.ContainsKey(UID))
		{
			info = timeItems_[UID];
			return true;
		}

		return false;
	}

	public bool GetItemState(int UID, ref StoreBuyItemState.FLAG flag)
	{
		if(timeItems_.ContainsKey(UID))
		{
			flag = timeItems_[UID].flag;
			return true;
		}

		return false;
	}

	public bool SetItemState(int UID, StoreBuyItemState.FLAG flag)
	{
		if(timeItems_.ContainsKey(UID))
		{
			ItemInfo info = new ItemInfo();

			// ItemInfo is a class, so setting the flag on the looked-up instance changes the
			// stored entry itself.
			info = timeItems_[UID];
			info.flag = flag;

			timeItems_[UID] = info;

			return true;
		}

		return false;
	}

	public bool Check(int UID)
	{
		return timeItems_.ContainsKey(UID);
	}
}
