/*
 * Keeps the player's material inventory as a map from material ID to a total count, and builds
 * from it a display list that splits each count into stacks of at most 999. Server packets, both a
 * paged full list and single updates, and local sells all feed SetItem. UpdateDisplayElement must
 * then be called to rebuild the display list, which slot counts and display-index lookups read.
 * Entries flagged as changed go to the front of that list, and ConfimationItems clears the flags.
 * A sell either adjusts counts locally in client-only mode or sends a request and runs the stored
 * callback when the reply comes in.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ItemDataMaterialManager : ISingletonDontDestroy<ItemDataMaterialManager>
{
	public delegate void ItemSellCallFunc();
	
	private int						_currentSlotCountID = 0;
	private ItemSellCallFunc		itemSellCall_		= null;
	private Dictionary<int, ItemMaterialInfo>	_dicItemDatas	= new Dictionary<int, ItemMaterialInfo>();
	public	List<ItemMaterialInfo>				_lstDisplayItems= new List<ItemMaterialInfo>();
	
	public int CurrentSlotCountID
	{
		get { return _currentSlotCountID;}
		set { _currentSlotCountID = value;}
	}

	public ItemDataMaterialManager()
	{
	}
	
	public int GetCurrentSlotCount()
	{
		// With no expansion ID set, capacity is 90 slots without any table lookup.
		if( _currentSlotCountID == 0)
			return 90;
		
		return ClientTableDataBaseDefine.Inven_Slot_Expansion.GetintColumn( CurrentSlotCountID, FieldInvenSlotExpansion.FIELD.SLOT);
	}
	
	/// <summary>
	/// Compares against display stacks, not distinct IDs, so the result is only current after
	/// UpdateDisplayElement. With 90 slots and 90 stacks it returns false.
	/// </summary>
	public bool IsAddSlotCount()
	{
		int totalItemSlotCount= GetCurrentSlotCount();
		int usedSlotCount	= GetUsedSlotCount();
		
		if( totalItemSlotCount <= usedSlotCount)
			return false;
		
		return true;
	}
	
	public int GetUsedSlotCount()
	{
		return _lstDisplayItems.Count;
	}
	
	/// <summary>
	/// Appends to the caller's list without clearing it first, and returns true in every case.
	/// </summary>
	public bool GetItemList( ref List<ItemMaterialInfo> refList)
	{	
		foreach(KeyValuePair<int, ItemMaterialInfo> element in _dicItemDatas)
		{
			refList.Add (element.Value);
		}
		
		return true;
	}

	/// <summary>
	/// A new ID with a positive count creates an entry. A count below 1 removes the ID, which does
	/// nothing if the ID is absent. Any other count replaces the entry with a fresh object.
	/// </summary>
	public bool SetItem( int uniqueID, int cnt, bool isChanged = true)
	{
		if( _dicItemDatas.ContainsKey( uniqueID) == false
			&& cnt > 0)
		{
			TypeMATERIALTYPE.MATERIAL_TYPE type = (TypeMATERIALTYPE.MATERIAL_TYPE)ClientTableDataBaseDefine.Material.GetintColumn( uniqueID, FieldMaterial.FIELD.TYPE);
			
			// data 생성
			ItemMaterialInfo itemData = new ItemMaterialInfo();
			itemData.Clear();
			itemData.uniqueID	= uniqueID;
			itemData.type		= type;
			itemData.count		= cnt;
			itemData.changed	= isChanged;
			
			_dicItemDatas.Add(uniqueID, itemData);
		}
		else
		{
			if( cnt < 1)
			{
				_dicItemDatas.Remove( uniqueID);
			}
			else
			{
				// The replacement starts with displayIndex -1. Its changed flag is set anew, so an
				// entry that was flagged but gets the same count again ends up unflagged.
				ItemMaterialInfo itemData = new ItemMaterialInfo();
				itemData.uniqueID	= uniqueID;
				itemData.count		= cnt;
				
				// 물질 속성 넣지.
				TypeMATERIALTYPE.MATERIAL_TYPE type = (TypeMATERIALTYPE.MATERIAL_TYPE)ClientTableDataBaseDefine.Material.GetintColumn( uniqueID, FieldMaterial.FIELD.TYPE);
				itemData.type = type;
				
				if( isChanged)
				{
					if( _dicItemDatas[uniqueID].uniqueID != uniqueID
						|| _dicItemDatas[uniqueID].count != cnt)
						itemData.changed = true;
					else
						itemData.changed = false;
				}
				else
					itemData.changed = false;
				
				_dicItemDatas[uniqueID] = itemData;
			}
			
			return true;
		}
		
		return true;
	}
	
	// 디스플레이 할 아이템 업데이트. 추가된 아이템, 합쳐진 아이템 확인 후 display list 업데이트
	public void UpdateDisplayElement()
	{
		_lstDisplayItems.Clear();
		
		// ID순으로 중첩 갯수만큼 display item list에 추가
		foreach(KeyValuePair< int, ItemMaterialInfo> element in _dicItemDatas)
		{
			ItemMaterialInfo itemData = element.Value;
		
			// changed 가 true 면 새로 생성되거나 수량 변경된 것 무조건 맨 앞으로 온다.
			if( itemData.changed == true)
			{
				itemData.changed = true;

				int totalCnt	= itemData.count;
				// For example, 2500 gives 3 slots and a last stack of 2500 - 1998 = 502, so stacks
				// of 999, 999 and 502. For 1998 the last stack is 0 and is skipped, which leaves
				// two stacks.
				int slotCnt		= (int)(totalCnt / 999) + 1;
				int lastSlotCnt	= totalCnt - (int)((slotCnt - 1) * 999);
			
				for( int i=0; i<slotCnt; ++i)
				{
					ItemMaterialInfo tempItemData = new ItemMaterialInfo();
					tempItemData.Copy( itemData);
					
					if( (i + 1) == slotCnt)
					{
						if( lastSlotCnt == 0)
							continue;
						
						tempItemData.count = lastSlotCnt;
					}
					else
						tempItemData.count = 999;
					
					// Inserting at i keeps this item's stacks in order at the very front, ahead of
					// changed items placed earlier. Changed stacks therefore always form a block
					// at the head of the list.
					_lstDisplayItems.Insert( 0 + i, tempItemData);
					
					// 잔량 차감
					totalCnt -= 999;
				}
			}
			else
			{
				itemData.changed = false;
				
				int totalCnt	= itemData.count;
				int slotCnt		= (int)(totalCnt / 999) + 1;
				int lastSlotCnt	= totalCnt - (int)((slotCnt - 1) * 999);
				
				for( int i=0; i<slotCnt; ++i)
				{
					ItemMaterialInfo tempItemData = new ItemMaterialInfo();
					tempItemData.Copy( itemData);
					
					if( (i + 1) == slotCnt)
					{
						tempItemData.count = lastSlotCnt;
						
						// The count set just above has no effect when this stack is skipped.
						if( lastSlotCnt == 0)
							continue;
					}
					else
						tempItemData.count = 999;

					// Unchanged stacks go before the first unchanged entry whose ID is equal or
					// greater, so for one ID each later stack lands ahead of the earlier ones.
					int j = 0;
					
					// ID 순으로 배치 되어야 해서...
					for( j=0; j<_lstDisplayItems.Count; ++j)
					{
						if( _lstDisplayItems[j].changed == false
							&& _lstDisplayItems[j].uniqueID >= tempItemData.uniqueID)
							break;
					}
					
					// Changed entries are skipped in the search, so unchanged stacks stay behind
					// the changed block. If no equal or greater ID is found, j equals Count and
					// the stack is appended.
					_lstDisplayItems.Insert( j, tempItemData);
				}
			}
		}
		
		// display index 설정
		for( int i=0; i<_lstDisplayItems.Count; ++i)
		{
			// Renumbering after every insert gives each stack its final position, which
			// GetItemDisplayInfo searches by.
			_lstDisplayItems[i].displayIndex = i;		
		}
	}

	protected override void OnDestroy()
	{
		// Clears both the map and the display list, so no inventory outlives the singleton.
		ClearData();
	}

	public void ClearData()
	{
		_lstDisplayItems.Clear();
		_dicItemDatas.Clear();
	}
	
	public int GetItemCount( int uniqueID)
	{
		if( _dicItemDatas.ContainsKey( uniqueID) == false)
			return 0;
			
		return _dicItemDatas[uniqueID].count;
	}
	
	/// <summary>
	/// Sums units across map entries of one category, whereas GetItemSlotCount counts display
	/// stacks. For example, 2500 units of one type count as 3 slots.
	/// </summary>
	public int GetItemCount(TypeMATERIALTYPE.MATERIAL_TYPE category)
	{
		int cnt = 0;
		foreach( KeyValuePair< int, ItemMaterialInfo> element in _dicItemDatas)
		{
			if( element.Value.type == category)
			{
				cnt += element.Value.count;
			}
		}
		
		return cnt;
	}
	
	public int GetItemSlotCount(TypeMATERIALTYPE.MATERIAL_TYPE category)
	{
		int cnt = 0;
		for( int i=0; i<_lstDisplayItems.Count; ++i)
		{
			if( _lstDisplayItems[i].type == category)
			{
				cnt += 1;
			}
		}	
		
		return cnt;
	}
	
	//변경된 사항까지 일단 끝났으니 확인 시킨다. new2 등의 icon used 상태가 다른 쪽에 있는데 다 써서 없어졌을 때 불 필요한 new2가 붙을 수 있기 때문에.
	public void ConfimationItems()
	{
		foreach( KeyValuePair< int, ItemMaterialInfo> element in _dicItemDatas)
		{
			element.Value.changed = false;
		}
		
		// 삭제되면서 생기는 빈 슬롯까지 처리
		for( int i=0; i<_lstDisplayItems.Count; ++i)
		{
			_lstDisplayItems[i].changed = false;
		}
	}
	
	public bool GetItemInfo( int uniqueID, ref ItemMaterialInfo itemInfo)
	{
		if( _dicItemDatas.ContainsKey( uniqueID) == false)
			return false;
			
		// Copies into the caller's existing object, so itemInfo must not be null.
		itemInfo.Copy( _dicItemDatas[uniqueID]);
		
		return true;
	}
	
	public bool GetItemDisplayInfo( int displayIndex, ref ItemMaterialInfo itemInfo)
	{
		for( int i=0; i<_lstDisplayItems.Count; ++i)
		{
			// Linear scan. It finds nothing for indexes at or beyond the list length.
			if( _lstDisplayItems[i].displayIndex == displayIndex)
			{
				itemInfo.Copy(_lstDisplayItems[i]);
				return true;
			}
		}
		
		return false;
	}
	
	public class ItemMaterialInfo
	{
		public int						uniqueID;
		public int						count;
		
		// 물품 속성
		public TypeMATERIALTYPE.MATERIAL_TYPE	type;
		
		// 변경 여부. 변경되었을 경우 인벤의 위치 재조정
		public bool						changed;
		/// <summary>
		/// -1 marks an entry that has no position in the display list.
		/// </summary>
		public int						displayIndex = -1;
		
		public ItemMaterialInfo()
		{
			Clear();
		}
		
		public void Clear()
		{
			displayIndex= -1;
			
			uniqueID	= 0;
			count		= 0;
			
			changed		= false;
		}
		
		public void Copy( ItemMaterialInfo orther)
		{
			uniqueID	= orther.uniqueID;
			count		= orther.count;
			// Copy carries type, which Clear leaves untouched.
			type		= orther.type;
			changed		= orther.changed;
			displayIndex = orther.displayIndex;	
		}
	}
	
	// ==============================================================================================
	// 네트워크 
	// ==============================================================================================
	public static bool RecvMaterialList( ClientNetwork.PacketRecv packet)
	{
		// 패킷 전체 성공여부
		Int16	result		= 0;
		packet.parse( ref result);
		
		// On a non-OK result the flag name is shown and the rest of the packet is not read.
		if( result != (Int16)EN_MESSAGE_FLAG.FLAG.OK )
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)result).ToString(), false);
			return false;
		}
		
		byte	bLast		= 0;
		Int16	wAddCount	= 0;

		packet.parse<byte>	( ref bLast);
		// After the result come a last-page byte and a record count, then that many records, each
		// an Int16 ID and a UInt32 count.
		packet.parse<Int16>	( ref wAddCount);		
		
		// The count is signed, so a negative value reads no records.
		if( wAddCount > 0)
		{
			for( int i = 0; i < wAddCount; ++i)
			{
				ProcessMaterialInfoPacket( packet);
			}
		}
		
		// 네트워크 대기 종료
		if( bLast == 1)
		{
			// A last-page flag of 1 ends paging: the wait indicator is hidden and 24 is dropped
			// from ackChecker. Any other value keeps the indicator shown for the next page.
			ISingletonDontDestroy<Main>.Instance.HideWait();
			
			if( AccountDataManager.ackChecker.Contains( 24))
				AccountDataManager.ackChecker.Remove( 24);
		}
		else
			ISingletonDontDestroy<Main>.Instance.ShowWait();
		
		return true;
	}
	
	public static bool RecvUpdateMaterialInfo( ClientNetwork.PacketRecv packet)
	{
		// 패킷 전체 성공여부
		Int16	result		= 0;
		packet.parse( ref result);
		
		if( result != (Int16)EN_MESSAGE_FLAG.FLAG.OK )
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)result).ToString(), false);
			return false;
		}
		else
			ProcessMaterialInfoPacket( packet);
		
		return true;
	}
	
	private static void ProcessMaterialInfoPacket( ClientNetwork.PacketRecv packet)
	{
		Int16	wUniqueID	= 0;
		UInt32	wCount		= 0;
		
		packet.parse<Int16>	( ref wUniqueID);
		packet.parse<UInt32>( ref wCount);	
		
		// Uses the default isChanged of true, so server counts that differ get flagged. A count of
		// 0 removes the entry. The display list is not rebuilt here.
		ISingletonDontDestroy<ItemDataMaterialManager>.Instance.SetItem( wUniqueID, (int)wCount);
	}
	
	public bool SendItemSellReq( ref Dictionary<int, int> dicMaterialSellDatas, int cost, ItemSellCallFunc callFunc)
	{
		// Stored in a field for RecvItemSell, so a later sell replaces any earlier pending
		// callback.
		itemSellCall_ = callFunc; 
		
		// Client-only mode subtracts the sold amounts without flagging them as changed. A result
		// below 1 removes the entry. The cost is then added to gold and the callback runs at once.
		if (ClientGlobalDefine.clientOnly)
		{
			Dictionary<int, int>.Enumerator enumerator = dicMaterialSellDatas.GetEnumerator();
			
			while( enumerator.MoveNext())
			{
				int currentCount = GetItemCount( enumerator.Current.Key);
				currentCount -= enumerator.Current.Value;
				
				SetItem( enumerator.Current.Key, currentCount, false);
			}
			
			// gold 증가
			int newGold = AccountDataManager.gold + cost;
			ResourceMenu.Instance.SetGoodsData( TypeCOSTTYPE.COST_TYPE.GOLD, newGold);
			
			if( itemSellCall_ != null)
				itemSellCall_();
			
			return true;
		}

		// The reply handler is registered before the request goes out, so the answer reaches
		// RecvItemSell.
		Net.Instance.AddNetworkFunction(36, RecvItemSell);
			
		ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend( 35);
		
		// Convert.ToByte throws OverflowException for more than 255 entries.
		byte byCnt = Convert.ToByte(dicMaterialSellDatas.Count);
		
		// 아이템 개수
		packet.Add<byte>( ref byCnt);

		int		itemID		= 0;
		ushort  shortItemID = 0;
		
		foreach (KeyValuePair<int, int> pair in dicMaterialSellDatas)
		{
			// Each record is the ID narrowed to ushort followed by the quantity as an int.
			shortItemID = (ushort)pair.Key;
			packet.Add<ushort>(ref shortItemID);
			
			itemID		= pair.Value;
			packet.Add<int>( ref itemID);
		}

		Net.Instance.SendPacket( packet);
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		
		return true;
	}

	public bool RecvItemSell(ClientNetwork.PacketRecv packet)
	{
		// The wait indicator is hidden before the result check, so it clears on failure too. On
		// success this method changes no counts and only runs the callback.
		ISingletonDontDestroy<Main>.Instance.HideWait();
		
		// 결과
		Int16	result		= 0;
		packet.parse( ref result);
		
		if( result != (Int16)EN_MESSAGE_FLAG.FLAG.OK )
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)result).ToString(), false);
			return false;
		}
		
		if( itemSellCall_ != null)
			itemSellCall_();
		
		return true;
	}
}
