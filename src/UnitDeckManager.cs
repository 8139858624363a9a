using UnityEngine;
using ClientNetwork;
using System.Collections.Generic;

/// <summary>
/// 팩션과 트라이브 상관없이 히어로를 수집하여 덱에 넣어 사용할 수 있음
/// </summary>
public class UnitDeckManager : ISingletonDontDestroy<UnitDeckManager>
{
	/// <summary>
	/// Nine per-mode line-ups indexed by the deck enum's integer value; each holds a fixed number
	/// of slots where 0 marks an empty slot, filled in by ClearDeck.
	/// </summary>
	static List<long>[] unitList = new List<long>[9];
	static List<SpawnEnemyInfo> enemySpawnList = new List<SpawnEnemyInfo>(6);

	public static EN_SERVER_COMMON.__DECK__ CurrentDeck { get; set; }

	/// <summary>
	/// Every list must be created before ClearDeck, which does nothing on a null list and otherwise
	/// pads it to its slot count.
	/// </summary>
	public void Init()
	{
		for( int i = 0; i < unitList.Length; ++i )
		{
			unitList[i] = new List<long>();
			ClearDeck( (EN_SERVER_COMMON.__DECK__)i );
		}

		CurrentDeck = EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE;

		enemySpawnList.Clear();

		// Handlers are registered last so deck packets only arrive once every list is allocated
		// and padded.
		NetInit();
	}

	/// <summary>
	/// 덱 정보를 받아오기 위해 네트워크를 등록해둔다.
	/// </summary>
	void NetInit()
	{
		Net.Instance.AddNetworkFunction( (ushort)PROTOCOL.DECK_UPDATE_ACK, new _NetworkFunction( RecvDeckUpdate ) );
		Net.Instance.AddNetworkFunction( (ushort)PROTOCOL.DECK_INFO_ACK, new _NetworkFunction( RecvDeckInfo ) );
	}

	/// <summary>
	/// 덱에 등록된 유니크 키를 리턴한다
	/// </summary>
	/// <param name="_deckType">덱의 타입</param>
	public static List<long> GetUnitList( EN_SERVER_COMMON.__DECK__ _deckType )
	{
		return unitList[(int)_deckType];
	}

	/// <summary>
	/// Counts non-zero slots, so a deck with 4 slots holding two heroes returns 2 regardless of
	/// where the gaps are.
	/// </summary>
	public static int GetUnitCount( EN_SERVER_COMMON.__DECK__ _deckType )
	{
		int count = 0;

		if( null != unitList[(int)_deckType] )
		{
			for( int i = 0, max = GetSlotCount( _deckType ); i < max; ++i )
			{
				if( 0L != unitList[(int)_deckType][i] )
				{
					++count;
				}
			}
		}

		return count;
	}

	/// <summary>
	/// 해당 덱에 존재하는 히어로인지 체크
	/// </summary>
	/// <param name="_deckType"></param>
	/// <param name="_id"></param>
	/// <returns></returns>
	public static bool CheckIncluded( EN_SERVER_COMMON.__DECK__ _deckType, int _id )
	{
		if( null == unitList[(int)_deckType] )
		{
			return false;
		}

		for( int i = 0, max = GetSlotCount( _deckType ); i < max ; i++ )
		{
			if( unitList[(int)_deckType][i] == _id )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 현재 덱을 리턴
	/// </summary>
	/// <returns></returns>
	public static List<long> GetCurrentUnitList()
	{
		// Guards the index into the nine-element array; an out-of-range current deck yields null
		// rather than an exception.
		if( 0 > (int)CurrentDeck || 9 <= (int)CurrentDeck )
		{
			return null;
		}

		return unitList[(int)CurrentDeck];
	}

	public static int GetCurrentUnitCount()
	{
		if( 0 > (int)CurrentDeck || 9 <= (int)CurrentDeck )
		{
			return 0;
		}

		int count = 0;

		if( null != unitList[(int)CurrentDeck] )
		{
			for( int i = 0, max = GetSlotCount( CurrentDeck ); i < max; ++i )
			{
				if( 0L != unitList[(int)CurrentDeck][i] )
				{
					++count;
				}
			}
		}

		return count;
	}

	/// <summary>
	/// 레이드 적 스폰 정보 초기화
	/// </summary>
	public static void ClearSpawnEnemyInfo()
	{
		enemySpawnList.Clear();
	}

	/// <summary>
	/// 지금 그룹의 레벨 정보
	/// </summary>
	/// <param name="_group"></param>
	/// <returns></returns>
	public static List<SpawnEnemyInfo> GetNowSpawnEnemyInfoList( int _group = 0 )
	{
		List<SpawnEnemyInfo> nowGroup = new List<SpawnEnemyInfo>();

		for( int i = 0; i < enemySpawnList.Count; ++i )
		{
			if( enemySpawnList[i].groupNumber == _group )
			{
				nowGroup.Add( enemySpawnList[i] );
			}
		}

		return nowGroup;
	}

	/// <summary>
	/// 레이드 적 리벨 정보 추가
	/// </summary>
	/// <param name="_id"></param>
	/// <param name="_level"></param>
	/// <param name="_slot"></param>
	/// <param name="_group"></param>
	public static void AddSpawnEnemyInfo( int _id, int _level, int _slot, int _group = 0 )
	{
		SpawnEnemyInfo info = new SpawnEnemyInfo();

		info.id = _id;
		info.groupNumber = _group;
		info.spawnLevel = _level;
		info.spawnSlot = _slot;

		enemySpawnList.Add( info );
	}

	/// <summary>
	/// 덱에서 비어있는 칸을 검사.
	/// </summary>
	/// <param name="_deckType"></param>
	/// <returns></returns>
	public static int GetFirstEmptySlot( EN_SERVER_COMMON.__DECK__ _deckType )
	{
		// Returns 0 both when slot 0 is empty and when every slot is full, so callers cannot tell
		// a full deck from one with an empty first slot.
		int emptySlotNum = 0;

		for( int i = 0, max = GetSlotCount( _deckType ); i < max; ++i )
		{
			if( 0L == unitList[(int)_deckType][i] )
			{
				emptySlotNum = i;

				break;
			}
		}

		return emptySlotNum;
	}

	/// <summary>
	/// 덱의 첫 칸부터 순서대로 추가
	/// </summary>
	/// <param name="uniqueKey"></param>
	/// <param name="_deckType"></param>
	public static void AddUnit( long uniqueKey, EN_SERVER_COMMON.__DECK__ _deckType )
	{
		if( null == unitList[(int)_deckType] )
		{
			return;
		}

		// The array access in the null check above happens first, so an out-of-range deck type
		// throws there before reaching this range check.
		if( 0 > (int)_deckType || 9 <= (int)_deckType )
		{
			return;
		}

		// A key already in the deck is ignored so one hero never fills two slots; 0 is exempt
		// because it means empty.
		if( 0L != uniqueKey && unitList[(int)_deckType].Contains( uniqueKey ) )
		{
			return;
		}

		// Fills only the first empty slot; if every slot is taken the key is dropped silently.
		for( int i = 0, max = GetSlotCount( _deckType ); i < max; ++i )
		{
			// 0값을 갖는 인덱스를 찾으면 넣어줍니다.
			if( 0L == unitList[(int)_deckType][i] )
			{
				unitList[(int)_deckType][i] = uniqueKey;
				break;
			}
		}
	}

	/// <summary>
	/// 덱의 원하는 위치에 유닛 추가
	/// </summary>
	/// <param name="uniqueKey"></param>
	/// <param name="_slotIndex"></param>
	/// <param name="_deckType"></param>
	public static void AddUnit( long uniqueKey, int _slotIndex, EN_SERVER_COMMON.__DECK__ _deckType )
	{
		if( null == unitList[(int)_deckType] )
		{
			return;
		}

		int maxCount = GetSlotCount( _deckType );
		if( 0 > _slotIndex || _slotIndex >= maxCount )
		{
			return;
		}

		// Writing a hero into the slot it already occupies is allowed, but placing it into a
		// second slot is refused.
		if( 0L != uniqueKey && unitList[(int)_deckType].Contains( uniqueKey ) && unitList[(int)_deckType][_slotIndex] != uniqueKey )
		{
			return;
		}

		unitList[(int)_deckType][_slotIndex] = uniqueKey;
	}

	/// <summary>
	/// 덱에 해당 유니크 키의 유닛이 등록되어 있으면 TRUE
	/// </summary>
	/// <param name="uniqueKey"></param>
	/// <param name="_deckType"></param>
	/// <returns></returns>
	public static bool IsContainUnit( long uniqueKey, EN_SERVER_COMMON.__DECK__ _deckType )
	{
		if( null == unitList[(int)_deckType] )
		{
			return false;
		}
		return unitList[(int)_deckType].Contains( uniqueKey );
	}

	/// <summary>
	/// 덱에서 해당 유니트를 제거.
	/// </summary>
	/// <param name="uniqueKey"></param>
	/// <param name="_deckType"></param>
	public static void RemoveUnit( long uniqueKey, EN_SERVER_COMMON.__DECK__ _deckType )
	{
		if( null == unitList[(int)_deckType] )
		{
			return;
		}

		for( int i = 0, max = GetSlotCount( _deckType ); i < max; ++i )
		{
			if( unitList[(int)_deckType][i] == uniqueKey )
			{
				unitList[(int)_deckType][i] = 0L;
				break;
			}
		}
	}

	/// <summary>
	/// 덱에서 해당 유니트를 제거.
	/// </summary>
	/// <param name="_slotIndex"></param>
	/// <param name="_deckType"></param>
	public static void RemoveUnitBySlotIndex( int _slotIndex, EN_SERVER_COMMON.__DECK__ _deckType )
	{
		if( null == unitList[(int)_deckType] )
		{
			return;
		}

		for( int i = 0, max = GetSlotCount( _deckType ); i < max; ++i )
		{
			if( i == _slotIndex )
			{
				unitList[(int)_deckType][i] = 0L;
				break;
			}
		}
	}

	/// <param name="uniqueKey"></param>
	public static void RemoveUnit( long uniqueKey )
	{
		// Clears the key from every deck and from every slot it occurs in, unlike the per-deck
		// overload, which stops at the first match.
		for( int i = 0; i < unitList.Length; ++i )
		{
			for( int j = 0, max = GetSlotCount( (EN_SERVER_COMMON.__DECK__)i ); j < max; ++j )
			{
				if( unitList[i][j] == uniqueKey )
				{
					unitList[i][j] = 0L;
				}
			}
		}
	}

	/// <summary>
	/// 파라미터로 넘겨받은 인덱스의 유니크 키 리턴
	/// </summary>
	/// <param name="_slotIndex"></param>
	/// <param name="_deckType"></param>
	/// <returns></returns>
	public static long GetUnit( int _slotIndex, EN_SERVER_COMMON.__DECK__ _deckType )
	{
		if( null == unitList[(int)_deckType] )
		{
			return 0L;
		}

		int maxCount = GetSlotCount( _deckType );
		if( 0 > _slotIndex || _slotIndex >= maxCount )
		{
			return 0L;
		}

		return unitList[(int)_deckType][_slotIndex];
	}

	/// <summary>
	/// 덱 타입에 따른 슬롯 카운트 리턴
	/// </summary>
	/// <param name="_deckType"></param>
	/// <returns></returns>
	static int GetSlotCount( EN_SERVER_COMMON.__DECK__ _deckType )
	{
		// Arena decks hold 5 heroes, every other mode 4; the padding in ClearDeck and all slot
		// loops depend on this count.
		int result = 4;
		if( _deckType == EN_SERVER_COMMON.__DECK__.DECK_ARENA_PLAYER || _deckType == EN_SERVER_COMMON.__DECK__.DECK_ARENAOTHER_PLAYER )
		{
			result = 5;
		}

		return result;
	}

	/// <summary>
	/// 리스트를 비운다.
	/// </summary>
	public static void ClearDeck( EN_SERVER_COMMON.__DECK__ _deckType )
	{
		if( null != unitList[(int)_deckType] )
		{
			unitList[(int)_deckType].Clear();

			for( int i = 0, max = GetSlotCount( _deckType ); i < max; ++i )
			{
				unitList[(int)_deckType].Add( 0L );
			}
		}
	}

	/// <summary>
	/// 리스트 교체
	/// </summary>
	/// <param name="_slotIndex1"></param>
	/// <param name="_slotIndex2"></param>
	public static void SwapUnit( EN_SERVER_COMMON.__DECK__ _deckType, int _slotIndex1, int _slotIndex2 )
	{
		int maxCount = GetSlotCount( _deckType );
		if( _slotIndex1 >= maxCount || _slotIndex1 < 0 || _slotIndex2 >= maxCount || _slotIndex2 < 0 )
		{
			return;
		}

		long temp = unitList[(int)_deckType][_slotIndex1];
		unitList[(int)_deckType][_slotIndex1] = unitList[(int)_deckType][_slotIndex2];
		unitList[(int)_deckType][_slotIndex2] = temp;
	}

	/// <summary>
	/// 지정한 슬롯인덱스의 유닛 위치를 정렬된 유닛 위치로 변경
	/// </summary>
	/// <param name="_deckType"></param>
	/// <param name="_slotIndex1"></param>
	/// <param name="_heroID"></param>
	public static void SwapUnitByHeroID( EN_SERVER_COMMON.__DECK__ _deckType, long _heroID, int _slotIndex1 )
	{
		// Moves the hero identified by the key into the given slot, swapping whatever was there
		// into the hero's old slot; a key not in the deck gives -1 and nothing changes.
		int maxCount = GetSlotCount( _deckType );
		if( _slotIndex1 >= maxCount || _slotIndex1 < 0 )
		{
			return;
		}

		int _slotIndex2 = GetUnitSlotIndex( _deckType, _heroID );
		if( _slotIndex2 >= maxCount || _slotIndex2 < 0 )
		{
			return;
		}

		long temp = unitList[(int)_deckType][_slotIndex1];
		unitList[(int)_deckType][_slotIndex1] = unitList[(int)_deckType][_slotIndex2];
		unitList[(int)_deckType][_slotIndex2] = temp;
	}

	/// <summary>
	/// 히어로 키값로 위치 교환
	/// </summary>
	/// <param name="_deckType"></param>
	/// <param name="_heroKey1"></param>
	/// <param name="_heroKey2"></param>
	public static void SwapUnitByHeroKey( EN_SERVER_COMMON.__DECK__ _deckType, long _heroKey1, long _heroKey2 )
	{
		int maxCount = GetSlotCount( _deckType );
		// Both indices start at -1, so a key not found in the deck leaves the deck unchanged.
		int _slotIndex1 = -1;
		int _slotIndex2 = -1;

		for( int i = 0; i < maxCount; i++ )
		{
			if( unitList[(int)_deckType][i] == _heroKey1 )
			{
				_slotIndex1 = i;
			}
			else if( unitList[(int)_deckType][i] == _heroKey2 )
			{
				_slotIndex2 = i;
			}
		}

		if( _slotIndex1 >= maxCount || _slotIndex1 < 0 || _slotIndex2 >= maxCount || _slotIndex2 < 0 )
		{
			return;
		}

		unitList[(int)_deckType][_slotIndex1] = _heroKey2;
		unitList[(int)_deckType][_slotIndex2] = _heroKey1;
	}

	/// <summary>
	/// 몇번 슬롯에 유닛 위치가 있는지 리턴
	/// </summary>
	/// <param name="_deckType"></param>
	/// <param name="uniqueKey"></param>
	/// <returns></returns>
	public static int GetUnitSlotIndex( EN_SERVER_COMMON.__DECK__ _deckType, long uniqueKey )
	{
		int slotIndex = -1;
		for( int i = 0; i < unitList[(int)_deckType].Count; ++i )
		{
			// 데이터가 있으면
			if( unitList[(int)_deckType][i] == uniqueKey )
			{
				slotIndex = i;
				return slotIndex;
			}
		}

		return slotIndex;
	}

	/// <summary>
	/// 덱 갱신을 요청한다.
	/// </summary>
	/// <param name="_deckType">갱신할 덱의 타입</param>
	/// <param name="_heroID">갱신 요청하는 영웅의 유니크 Key</param>
	/// <param name="_slotIndex">갱신 요청하는 영웅의 슬롯 넘버</param>
	public static void SendDeckUpdate( EN_SERVER_COMMON.__DECK__ _deckType, long _heroID, int _slotIndex )
	{
		Main.Instance.ShowWait();

		byte deckType = (byte)_deckType;
		// The server numbers slots from 1 and the client from 0, so client slot 0 is sent as
		// position 1.
		byte position = (byte)(_slotIndex + 1); // 서버와 클라이언트 덱의 포지션 인덱스가 다르다
		long uniqueKey = _heroID;

		/* PACKET START */
		PacketSend packet = Net.Instance.GetPacketSend( (ushort)PROTOCOL.DECK_UPDATE_REQ );
		packet.Add( ref deckType );
		packet.Add( ref position );
		packet.Add( ref uniqueKey );
		Net.Instance.SendPacket( packet );
		/* PACKET END */
	}

	/// <summary>
	/// 덱 갱신 요청의 결과를 받아 처리.
	/// </summary>
	/// <param name="packet"></param>
	/// <returns></returns>
	bool RecvDeckUpdate( PacketRecv packet )
	{
		// Pairs with ShowWait in SendDeckUpdate and runs before any early return so the wait
		// indicator never stays up.
		Main.Instance.HideWait();

		if( null == packet )
		{
			Debug.Log( " DECK_UPDATE_ACK Packet is NULL!! " );
			return false;
		}

		/* PACKET START */
		short result = 0;
		packet.parse( ref result );

		if( (short)EN_MESSAGE_FLAG.FLAG.RESULT_NO_ERROR != result )
		{
			ClientGameDefine.NetworkMsgNotify( (EN_MESSAGE_FLAG.FLAG)result );

			return false;
		}

		byte deckType = 0;
		packet.parse( ref deckType );

		byte slotIndex = 0;
		packet.parse( ref slotIndex );

		long heroID = 0L;
		packet.parse( ref heroID );

		byte swap = 0;
		packet.parse( ref swap );
		/* PACKET END */

		EN_SERVER_COMMON.__DECK__ _deckType = (EN_SERVER_COMMON.__DECK__)deckType;
		// Converts the server's 1-based position back to the client's 0-based slot index.
		int _slotIndex = (int)slotIndex - 1;

		// 해당 슬롯에 유닛이 있으면
		if( heroID != 0L )
		{
			// A swap flag of 1 means the hero moved from another slot in the same deck, so
			// positions are exchanged instead of writing a duplicate.
			if( swap == 1 )
			{
				SwapUnitByHeroID( _deckType, heroID, _slotIndex );
			}
			else
			{
				AddUnit( heroID, _slotIndex, _deckType );
			}
		}
		else
		{
			// A hero key of 0 from the server means the slot was emptied.
			RemoveUnitBySlotIndex( _slotIndex, _deckType );
		}

		// Only these modes show the battle preparation page, so the refresh is limited to them.
		if( EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE == CurrentDeck ||
			EN_SERVER_COMMON.__DECK__.DECK_WEEKDAY_DUNGEON == CurrentDeck ||
			EN_SERVER_COMMON.__DECK__.DECK_SCENARIO == CurrentDeck )
		{
			GameObject targetPage = UIPageManager.GetPage( TDBQuery.Mode_BattleReadyPage, TDBQuery.ParantePage_BattleReadyPage );
			if( null == targetPage )
			{
				// The deck is already updated at this point; false only reports that no page was
				// available to refresh.
				return false;
			}

			BattleReadyPage battleReadyPage = targetPage.GetComponent<BattleReadyPage>();
			if( null != battleReadyPage )
			{
				battleReadyPage.RefreshJoinHeroList();
				battleReadyPage.DisplayHeroCount();
			}
		}
		return true;
	}

	/// <summary>
	/// 서버로부터 받아온 덱 정보.
	/// </summary>
	/// <param name="packet"></param>
	/// <returns></returns>
	bool RecvDeckInfo( PacketRecv packet )
	{
		if( null == packet )
		{
			Debug.Log( " DECK_INFO_ACK Packet is NULL!! " );
			return false;
		}

		/* PACKET START */
		short result = 0;
		packet.parse( ref result );

		if( (short)EN_MESSAGE_FLAG.FLAG.RESULT_NO_ERROR != result )
		{
			ClientGameDefine.NetworkMsgNotify( (EN_MESSAGE_FLAG.FLAG)result );

			return false;
		}


		long uniqueKey = 0L;
		for( int i = 0; i < unitList.Length; i++ )
		{
			// Decks 5 to 8 are not sent in this packet; the loop stops at index 5, so only decks 0
			// to 4 are read.
			if( i == 5 || i == 6 || i == 7 )
			{
				break;
			}

			ClearDeck( (EN_SERVER_COMMON.__DECK__)i );
			for( int j = 0, max = GetSlotCount( (EN_SERVER_COMMON.__DECK__)i ); j < max; j++ )
			{
				// Keys arrive in deck order, then slot order, one long per slot, so the read count
				// must follow GetSlotCount exactly or later fields shift.
				packet.parse( ref uniqueKey );
				AddUnit( uniqueKey, j, (EN_SERVER_COMMON.__DECK__)i );
			}
		}
		/* PACKET END */

		return true;
	}

	protected override void OnDestroy()
	{
		// Only spawn info is cleared; the deck lists are static and survive this object.
		enemySpawnList.Clear();
	}
}
