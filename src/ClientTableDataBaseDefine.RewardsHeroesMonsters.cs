/*
 * Static wrappers read rows of client data tables through TDB: random-option conversion, rewards,
 * reward groups, several hero tables, monsters and monster stats. Each nested class binds one
 * table path and table index and turns a UID plus a field enum into an int, uint, float or string
 * column, and string getters can pass the stored text through Localization.Get as a key. On top of
 * these getters sit a few searches. Linear scans find a row by two column values, reward-group
 * helpers gather up to nine item IDs and rate their equipment ranks, and hero-experience helpers
 * map star rank to column pairs and turn experience into levels. No field holds results between
 * calls, so every call goes back to TDB.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class ClientTableDataBaseDefine
{

	public partial class Convert_Random_Option
	{
		/// <summary>
		/// Reads an integer column of the Convert_Random_Option row with this UID; TDB returns it
		/// as uint, and in an unchecked context the cast to int makes values above int.MaxValue
		/// negative.
		/// </summary>
		public static int	GetintColumn( int uid, FieldConvertRandomOption.FIELD type )
		{
			uint value	= TDB.GetColumnIntValueByUID( ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Convert_Random_Option, (uint)uid, (uint)type );

			return (int)value;
		}
		public static string	GetStringColumn( int uid, FieldConvertRandomOption.FIELD type, bool localKey=false )
		{
			TDBLoader.StringClass value	= TDB.GetColumnStrValueByUID( ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Convert_Random_Option, (uint)uid, (uint)type );
			// When localKey is true, the stored text is treated as a localization key and the
			// translated text is returned instead of the key itself.
			if( localKey == true )
			{
				return Localization.Get(value.m_string);
			}
			return value.m_string;
		}

		/// <summary>
		/// Finds the row whose first two columns hold the given item rank and lock slot count,
		/// scanning by array position rather than by UID.
		/// </summary>
		public static int GetUIDByItemRankAndLockSlotCount(TypeITEMRANK.ITEM_RANK _itemRank, int _lockSlotCount)
		{
			uint count = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Convert_Random_Option);

			for( uint i = 0; i < count; ++i )
			{
				// Columns 0 and 1 are read by position, so this depends on rank and slot count
				// staying the table's first two columns.
				TypeITEMRANK.ITEM_RANK itemRank	= (TypeITEMRANK.ITEM_RANK)TDB.GetColumnIntValueByArrayIndex( ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Convert_Random_Option, (uint)i, 0 );
				int slotCount	= (int)TDB.GetColumnIntValueByArrayIndex( ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Convert_Random_Option, (uint)i, 1 );
				if( _itemRank == itemRank && _lockSlotCount == slotCount )
				{
					// Turns the zero-based position into a one-based UID: a match in the third row
					// (i = 2) returns 3. This equals the row's UID only when UIDs run 1, 2, 3 in
					// table order.
					return (int)i+1;
				}
			}

			// 0 means no row matched; since the returned values start at 1, it cannot be confused
			// with a hit.
			return 0;
		}
	}

	/// <summary>
	/// Accessors for the reward table. The constants name the same path and table that each method
	/// below spells out directly, so changing one place does not change the other.
	/// </summary>
	public class Reward
	{
		public const ClientTDBDefine.ClientTDBPath 							path	= ClientTDBDefine.ClientTDBPath.Reward;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG	table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Reward_Reward;

		/// <summary>
		/// A non-positive UID is rejected without a lookup; otherwise a row counts as present when
		/// TDB reports more than zero columns for it.
		/// </summary>
		public static bool Check( int uid )
		{
			if( uid <= 0 )	return false;

			int count	= (int)TDB.GetColumnCountByUID( ClientTDBDefine.ClientTDBPath.Reward, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Reward_Reward, (uint)uid );
			if( count > 0 )		return true;

			return false;
		}

		/// <summary>
		/// Unlike Check, this does not test the UID first, so a missing row gives whatever TDB
		/// returns for it.
		/// </summary>
		public static int	GetIntColumn		( int _uid, FieldReward.FIELD type )
		{
			uint value	= TDB.GetColumnIntValueByUID( ClientTDBDefine.ClientTDBPath.Reward, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Reward_Reward, (uint)_uid, (uint)type );

			return (int)value;
		}
		public static string GetStringColumn	( int _uid, FieldReward.FIELD type, bool localKey=false )
		{
			TDBLoader.StringClass value	= TDB.GetColumnStrValueByUID( ClientTDBDefine.ClientTDBPath.Reward, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Reward_Reward, (uint)_uid, (uint)type );
			if( localKey == true )
			{
				return Localization.Get(value.m_string);
			}
			return value.m_string;
		}
	}

	/// <summary>
	/// Accessors for reward groups, where a group row lists up to nine item IDs, plus helpers that
	/// collect those items and rate their ranks.
	/// </summary>
	public class RewardGroup
	{
		public const ClientTDBDefine.ClientTDBPath 				path	= ClientTDBDefine.ClientTDBPath.Reward;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG	table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Reward_Reward_Group_ID;

		public static int	GetIntColumn		( int _uid, FieldRewardGroupID.FIELD type )
		{
			uint value	= TDB.GetColumnIntValueByUID( ClientTDBDefine.ClientTDBPath.Reward, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Reward_Reward_Group_ID, (uint)_uid, (uint)type );

			return (int)value;
		}
		public static string GetStringColumn	( int _uid, FieldRewardGroupID.FIELD type, bool localKey=false )
		{
			TDBLoader.StringClass value	= TDB.GetColumnStrValueByUID( ClientTDBDefine.ClientTDBPath.Reward, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Reward_Reward_Group_ID, (uint)_uid, (uint)type );
			if( localKey == true )
			{
				return Localization.Get(value.m_string);
			}
			return value.m_string;
		}

		/// <summary>
		/// Appends the group's non-zero item IDs from slots 1 to 9 in slot order, so slots {12, 0,
		/// 30, 0, ...} add 12 and 30. The list is not cleared first, refList must already exist,
		/// and the result is true in every case, including a group with no items.
		/// </summary>
		public static bool GetItemListInGroupForDisplay	( int _groupID, ref List<int> refList )
		{
			int itemID1	= GetIntColumn ( _groupID, FieldRewardGroupID.FIELD.REWARD_ITEM_ID1 );
			// A 0 marks an empty slot and is skipped; negative IDs are kept.
			if( itemID1 != 0 )	refList.Add( itemID1 );
			int itemID2	= GetIntColumn ( _groupID, FieldRewardGroupID.FIELD.REWARD_ITEM_ID2 );
			if( itemID2 != 0 )	refList.Add( itemID2 );
			int itemID3	= GetIntColumn ( _groupID, FieldRewardGroupID.FIELD.REWARD_ITEM_ID3 );
			if( itemID3 != 0 )	refList.Add( itemID3 );
			int itemID4	= GetIntColumn ( _groupID, FieldRewardGroupID.FIELD.REWARD_ITEM_ID4 );
			if( itemID4 != 0 )	refList.Add( itemID4 );
			int itemID5	= GetIntColumn ( _groupID, FieldRewardGroupID.FIELD.REWARD_ITEM_ID5 );
			if( itemID5 != 0 )	refList.Add( itemID5 );
			int itemID6	= GetIntColumn ( _groupID, FieldRewardGroupID.FIELD.REWARD_ITEM_ID6 );
			if( itemID6 != 0 )	refList.Add( itemID6 );
			int itemID7	= GetIntColumn ( _groupID, FieldRewardGroupID.FIELD.REWARD_ITEM_ID7 );
			if( itemID7 != 0 )	refList.Add( itemID7 );
			int itemID8	= GetIntColumn ( _groupID, FieldRewardGroupID.FIELD.REWARD_ITEM_ID8 );
			if( itemID8 != 0 )	refList.Add( itemID8 );
			int itemID9	= GetIntColumn ( _groupID, FieldRewardGroupID.FIELD.REWARD_ITEM_ID9 );
			if( itemID9 != 0 )	refList.Add( itemID9 );

			return true;
		}

		/// <summary>
		/// Returns the lowest equipment rank among the group's items, comparing ranks by their
		/// integer values.
		/// </summary>
		public static TypeITEMRANK.ITEM_RANK GetMinItemGradeInGroup( int _groupID )
		{
			// Starts from ALL so that any item rank with a smaller integer value replaces it; a
			// group with no items returns ALL unchanged.
			TypeITEMRANK.ITEM_RANK minRank	= TypeITEMRANK.ITEM_RANK.ALL;

			List<int>	getItemIDList	= new List<int>();
			GetItemListInGroupForDisplay( _groupID, ref getItemIDList );
			for( int i = 0; i < getItemIDList.Count; ++i )
			{
				int itemID					= getItemIDList[ i ];
				// The rank comes from the equipment table's eqTypeRank column for each item ID
				// gathered from the group.
				TypeITEMRANK.ITEM_RANK rank	= (TypeITEMRANK.ITEM_RANK)Equipment.GetintColumn( itemID, FieldEquipment.FIELD.eqTypeRank );

				if( (int)minRank > (int)rank )		minRank	= rank;
			}
			return minRank;
		}

		/// <summary>
		/// Mirror of GetMinItemGradeInGroup that keeps the highest integer rank instead.
		/// </summary>
		public static TypeITEMRANK.ITEM_RANK GetMaxItemGradeInGroup( int _groupID )
		{
			// Starts from F and is replaced by any rank with a larger integer value; a group with
			// no items returns F.
			TypeITEMRANK.ITEM_RANK maxRank	= TypeITEMRANK.ITEM_RANK.F;

			List<int>	getItemIDList	= new List<int>();
			GetItemListInGroupForDisplay( _groupID, ref getItemIDList );
			for( int i = 0; i < getItemIDList.Count; ++i )
			{
				int itemID					= getItemIDList[ i ];
				TypeITEMRANK.ITEM_RANK rank	= (TypeITEMRANK.ITEM_RANK)Equipment.GetintColumn( itemID, FieldEquipment.FIELD.eqTypeRank );

				if( (int)maxRank < (int)rank )		maxRank	= rank;
			}
			return maxRank;
		}
	}

	/// <summary>
	/// Accessors for the main hero table keyed by hero UID.
	/// </summary>
	public class Hero
	{
		public const ClientTDBDefine.ClientTDBPath 							path	= ClientTDBDefine.ClientTDBPath.Hero;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG	table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero;

		public static bool	Check			( int _ID )
		{
			if( _ID <= 0 )	return false;

			int count	= (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero, (uint)_ID );
			if( count > 0 )		return true;

			return false;
		}
		public static int	GetintColumn		( int uid, FieldHero.FIELD type )
		{
			uint value	= TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero, (uint)uid, (uint)type );

			return (int)value;
		}
		/// <summary>
		/// Returns the raw unsigned value without casting, for columns whose values may not fit in
		/// an int.
		/// </summary>
		public static uint	GetUINTColumn		( int uid, FieldHero.FIELD type )
		{
			return TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero, (uint)uid, (uint)type );
		}
		public static float GetFloatColumn		( int uid, FieldHero.FIELD type )
		{
			float value	= TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero, (uint)uid, (uint)type );
			return value;
		}
		public static string GetStringColumn	( int uid, FieldHero.FIELD type, bool localKey=false )
		{
			TDBLoader.StringClass value	= TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero, (uint)uid, (uint)type );
			// A missing string object yields an empty string before localization is attempted, so
			// Localization.Get is never reached with it.
			if( value == null ) return string.Empty;
			if( localKey == true )
			{
				return Localization.Get(value.m_string);
			}
			return value.m_string;
		}

		/// <summary>
		/// Maps a skill slot index to a hero skill column: 0 to HERO_PASSIVE01, 1 to HERO_ACTIVE02,
		/// 2 to HERO_PASSIVE02 and 3 to HERO_PASSIVE03. Any other index returns 0. Monster maps
		/// indexes differently, through ClientGameDefine.
		/// </summary>
		public static int GetSkillWithSkillIndex(int uid, int skillIndex)
		{
			switch(skillIndex)
			{
            case 0: return GetintColumn(uid, FieldHero.FIELD.HERO_PASSIVE01);
            case 1: return GetintColumn(uid, FieldHero.FIELD.HERO_ACTIVE02);
            case 2: return GetintColumn(uid, FieldHero.FIELD.HERO_PASSIVE02);
            case 3: return GetintColumn(uid, FieldHero.FIELD.HERO_PASSIVE03);
			}

			return 0;
		}
	}
	/// <summary>
	/// Accessors for the hero max-level table. GetintColumn checks the row first, and
	/// GetintTwoField relies on that when it walks UIDs.
	/// </summary>
	public class Hero_MaxLevel
	{
		public const ClientTDBDefine.ClientTDBPath 							path	= ClientTDBDefine.ClientTDBPath.Hero;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG		table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_HERO_MAXLEVEL;

		public static bool	Check			( int _ID )
		{
			if( _ID <= 0 )	return false;

			int count	= (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_HERO_MAXLEVEL, (uint)_ID );
			if( count > 0 )		return true;

			return false;
		}
		public static int	GetintColumn	( int heroUID, FieldHeroMaxlevel.FIELD type )
		{
			// Missing or non-positive UIDs read as 0 instead of reaching TDB.
			if( Check( heroUID ) == false )		return 0;

			uint value	= TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_HERO_MAXLEVEL, (uint)heroUID, (uint)type);

			return (int)value;
		}

		/// <summary>
		/// Linear search over UIDs from 1 to the record count for the first row where column type1
		/// equals data1 and column type2 equals data2; it returns that row's getType column.
		/// Example: with data1 = 3 and data2 = 5, it returns getType from the lowest UID whose two
		/// columns hold 3 and 5.
		/// </summary>
		public static int GetintTwoField(int data1, FieldHeroMaxlevel.FIELD type1, int data2, FieldHeroMaxlevel.FIELD type2, FieldHeroMaxlevel.FIELD getType)
		{
			int count = (int)TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_HERO_MAXLEVEL);

			// Walks UIDs, not array positions, so UIDs above the record count are never visited. A
			// UID in that range that has no row reads 0 in both fields through GetintColumn.
			for (int i = 1; i <= count; ++i)
			{
				int tempData1 = GetintColumn(i, type1);
				int tempData2 = GetintColumn(i, type2);

				if (data1 == tempData1 && data2 == tempData2)
				{
					return GetintColumn(i, getType);
				}
			}

			// -1 signals no match, which keeps it apart from a matched column that holds 0.
			return -1;
		}

	}

	/// <summary>
	/// Plain accessors for the hero power grade table; unlike HeroStat, these getters do not call
	/// Check first.
	/// </summary>
	public class HeroPowerGrade
	{
		public const ClientTDBDefine.ClientTDBPath 							path	= ClientTDBDefine.ClientTDBPath.Hero;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG	table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Power_Grade;

		public static bool		Check			( int _ID )
		{
			if( _ID <= 0 )	return false;

			int count	= (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Power_Grade, (uint)_ID );
			if( count > 0 )		return true;

			return false;
		}
		public static int		GetintColumn	( int uid, FieldHeroPowerGrade.FIELD type )
		{
			uint value	= TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Power_Grade, (uint)uid, (uint)type );

			return (int)value;
		}
		public static float		GetFloatColumn	( int uid, FieldHeroPowerGrade.FIELD type )
		{
			float value	= TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Power_Grade, (uint)uid, (uint)type );
			return value;
		}
		public static string	GetStringColumn	( int uid, FieldHeroPowerGrade.FIELD type, bool localKey=false )
		{
			TDBLoader.StringClass value	= TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Power_Grade, (uint)uid, (uint)type );
			if( localKey == true )
			{
				return Localization.Get(value.m_string);
			}
			return value.m_string;
		}
	}

	/// <summary>
	/// Accessors for hero stats keyed by hero UID. Every getter runs Check first, so absent rows
	/// read as 0, 0.0f or an empty string.
	/// </summary>
	public class	HeroStat
	{
		public const ClientTDBDefine.ClientTDBPath 							path	= ClientTDBDefine.ClientTDBPath.Hero;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG	table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Stat;

		public static bool		Check			( int _ID )
		{
			if( _ID <= 0 )	return false;

			int count	= (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Stat, (uint)_ID );
			if( count > 0 )		return true;

			return false;
		}
		public static int		GetintColumn	( int heroUID, FieldHeroStat.FIELD type )
		{
			if( Check( heroUID ) == false )		return 0;

			uint value	= TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Stat, (uint)heroUID, (uint)type);

			return (int)value;
		}
		public static float		GetFloatColumn	( int heroUID, FieldHeroStat.FIELD type )
		{
			if( Check( heroUID ) == false )		return 0.0f;

			float value	= TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Stat, (uint)heroUID, (uint)type);
			return value;
		}
		public static string	GetStringColumn	( int heroUID, FieldHeroStat.FIELD type, bool localKey=false )
		{
			// This early return also keeps localization from running for a missing row.
			if( Check( heroUID ) == false )		return string.Empty;

			TDBLoader.StringClass value	= TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Stat, (uint)heroUID, (uint)type );
			if( localKey == true )
			{
				return Localization.Get(value.m_string);
			}
			return value.m_string;
		}
	}

	/// <summary>
	/// Accessors for hero evolve rows, plus a helper that collects promotion materials and the gold
	/// cost.
	/// </summary>
	public class HeroEvolve
	{
		public const ClientTDBDefine.ClientTDBPath 							path	= ClientTDBDefine.ClientTDBPath.Hero;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG	table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Evolve;

		public static bool		Check			( int _ID )
		{
			if( _ID <= 0 )	return false;

			int count	= (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Evolve, (uint)_ID );
			if( count > 0 )		return true;

			return false;
		}
		public static int		GetintColumn	( int uid, FieldHeroEvolve.FIELD type )
		{
			uint value	= TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Evolve, (uint)uid, (uint)type );

			return (int)value;
		}
		public static float		GetFloatColumn	( int uid, FieldHeroEvolve.FIELD type )
		{
			float value	= TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Evolve, (uint)uid, (uint)type );
			return value;
		}
		public static string	GetStringColumn	( int uid, FieldHeroEvolve.FIELD type, bool localKey=false )
		{
			TDBLoader.StringClass value	= TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Evolve, (uint)uid, (uint)type );
			if( localKey == true )
			{
				return Localization.Get(value.m_string);
			}
			return value.m_string;
		}

		/// <summary>
		/// Fills the outputs with only the promotion materials that have a positive item UID, in
		/// slot order. Example: IDs {5, 0, 7} give a count of 2 and yield {5, 7}.
		/// Returns false, with the outputs untouched, when the evolve UID has no row.
		/// </summary>
		public static bool	GetMaterialForPromotion	( int evolveUID, ref int[] needItemID, ref int[] needItemCnt, ref int costGold )
		{
			if( Check( evolveUID ) == false )			return false;

			// The three fixed slots are gathered first so that the outputs can be sized to the
			// exact number of used slots.
			int[]	tempItemID	= new int[ 3 ];
			int[]	tempItemCnt	= new int[ 3 ];
			int		tempCount	= 0;

			tempItemID[0]	= GetintColumn( evolveUID, FieldHeroEvolve.FIELD.HERO_PROMOTE_NEED_ITEM1_UID );
			if( tempItemID[0] > 0 ) ++tempCount;
			// Counts are read for every slot, even unused ones, but only counts paired with a
			// positive ID are copied out.
			tempItemCnt[0]	= GetintColumn( evolveUID, FieldHeroEvolve.FIELD.HERO_PROMOTE_NEED_ITEM1_COUNT );
			tempItemID[1]	= GetintColumn( evolveUID, FieldHeroEvolve.FIELD.HERO_PROMOTE_NEED_ITEM2_UID );
			if( tempItemID[1] > 0 ) ++tempCount;
			tempItemCnt[1]	= GetintColumn( evolveUID, FieldHeroEvolve.FIELD.HERO_PROMOTE_NEED_ITEM2_COUNT );
			tempItemID[2]	= GetintColumn( evolveUID, FieldHeroEvolve.FIELD.HERO_PROMOTE_NEED_ITEM3_UID );
			if( tempItemID[2] > 0 ) ++tempCount;
			tempItemCnt[2]	= GetintColumn( evolveUID, FieldHeroEvolve.FIELD.HERO_PROMOTE_NEED_ITEM3_COUNT );

			// costGold is set from the row even when no item slot is used.
			costGold		= GetintColumn( evolveUID, FieldHeroEvolve.FIELD.HERO_PROMOTE_NEED_GOLD );

			// Both output arrays are replaced with new ones, so any arrays passed in are discarded
			// rather than filled.
			needItemID		= new int[ tempCount ];
			needItemCnt		= new int[ tempCount ];
			int		outIndex	= 0;
			for( int i = 0; i < tempItemID.Length; ++i )
			{
				if( tempItemID[i] <= 0 )	continue;
				needItemID[outIndex]	= tempItemID[i];
				needItemCnt[outIndex]	= tempItemCnt[i];
				++outIndex;
			}

			return true;
		}
	}

	/// <summary>
	/// Accessors for the hero contents cost table; GetintColumn reads 0 for any UID that fails
	/// Check.
	/// </summary>
	public class Hero_Contents_Cost
	{
		public const ClientTDBDefine.ClientTDBPath 							path	= ClientTDBDefine.ClientTDBPath.Hero;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG	table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Contents_Cost;

		public static bool	Check			( int _ID )
		{
			if( _ID <= 0 )	return false;

			int count	= (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Contents_Cost, (uint)_ID );
			if( count > 0 )		return true;

			return false;
		}
		public static int	GetintColumn	( int heroUID, FieldHeroContentsCost.FIELD type )
		{
			if( Check( heroUID ) == false )		return 0;

			uint value	= TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Contents_Cost, (uint)heroUID, (uint)type);

			return (int)value;
		}

		/// <summary>
		/// Same two-field search as Hero_MaxLevel, scanning UIDs 1..count.
		/// </summary>
		public static int GetintTwoField(int data1, FieldHeroContentsCost.FIELD type1, int data2, FieldHeroContentsCost.FIELD type2, FieldHeroContentsCost.FIELD getType)
		{
			int count = (int)TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Contents_Cost);

			for (int i = 1; i <= count; ++i)
			{
				int tempData1 = GetintColumn(i, type1);
				int tempData2 = GetintColumn(i, type2);

				if (data1 == tempData1 && data2 == tempData2)
				{
					return GetintColumn(i, getType);
				}
			}

			return -1;
		}
	}

	/// <summary>
	/// Experience table keyed by hero level. Each star rank from 1 to 6 owns a pair of adjacent
	/// columns: per-level max exp at column 2 × (star − 1) and the cumulative total at the next
	/// column.
	/// </summary>
	public class HeroExp
	{
		public const ClientTDBDefine.ClientTDBPath 						path	= ClientTDBDefine.ClientTDBPath.Hero;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG	table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp;

		public static bool	Check		( int heroLV )
		{
			// Non-positive levels fail without a lookup.
			if( heroLV <= 0 )	return false;

			int count	= (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)heroLV );
			if( count > 0 )		return true;

			return false;
		}
		/// <summary>
		/// Returns the experience needed within level _lv at this star rank; for example, star 3
		/// reads column 4. Star ranks outside 1 to 6 return 0, and this method has no level guard.
		/// </summary>
		public static uint	GetMaxHeroExp	( int _lv, int _starRank )
		{
			uint maxHPExp = 0;
			switch (_starRank)
			{
			case 1: maxHPExp = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)_lv, 0); break;
			case 2: maxHPExp = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)_lv, 2); break;
			case 3: maxHPExp = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)_lv, 4); break;
			case 4: maxHPExp = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)_lv, 6); break;
			case 5: maxHPExp = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)_lv, 8); break;
			case 6: maxHPExp = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)_lv, 10); break;
			}

			return maxHPExp;
		}
		/// <summary>
		/// Returns the cumulative experience figure for level _lv; for example, star 3 reads column
		/// 5. Levels at or below 0 and star ranks outside 1 to 6 give 0.
		/// </summary>
		public static uint	GetTotalHeroExp	( int _lv, int _starRank )
		{
			if( _lv <= 0 )	return 0;

			uint totalHp = 0;
			switch (_starRank)
			{
			case 1: totalHp = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)_lv, 1); break;
			case 2: totalHp = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)_lv, 3); break;
			case 3: totalHp = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)_lv, 5); break;
			case 4: totalHp = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)_lv, 7); break;
			case 5: totalHp = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)_lv, 9); break;
			case 6: totalHp = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)_lv, 11); break;
			}

			return totalHp;
		}

		public static int	GetintColumn(int level, FieldHeroExp.FIELD type )
		{
			uint value	= TDB.GetColumnIntValueByUID( ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)level, (uint)type );

			return (int)value;
		}
		public static float 	GetFloatColumn(int level, FieldHeroExp.FIELD type)
		{
			float value = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, (uint)level, (uint)type);
			return value;
		}
		/// <summary>
		/// Takes the level as uint, unlike the int level of the other getters.
		/// </summary>
		public static string GetStringColumn(uint level, FieldHeroExp.FIELD type, bool localKey=false)
		{
			TDBLoader.StringClass value	= TDB.GetColumnStrValueByUID( ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero_Exp, level, (uint)type);
			if( localKey == true )
			{
				return Localization.Get(value.m_string);
			}
			return value.m_string;
		}

		/// <summary>
		/// Returns the first level from 1 to _maxLevel whose cumulative total exceeds _exp, or
		/// _maxLevel when none does. Example with totals 100, 250 and 450 and _maxLevel 3: _exp 180
		/// gives 2, _exp 99 gives 1, and _exp 500 gives 3. With _maxLevel below 1 the loop never
		/// runs and 0 is returned.
		/// </summary>
		public static int GetHeroLevelToExp(int _exp, int _starRank, int _maxLevel)
		{
			int hp = 0;
			int level = 0;
			for (int i = 1; i <= _maxLevel; i++)
			{
				// The uint total is cast to int. A star rank outside 1 to 6 gives totals of 0, so
				// any _exp of 0 or more ends at _maxLevel.
				hp = (int)GetTotalHeroExp(i, _starRank);
				if (_exp < hp)
				{
					level = i;
					break;
				}
				else if (_exp >= hp)
				{
					// Reached whenever the first test fails; it decides the result only if no
					// later level breaks out of the loop.
					level = _maxLevel;
				}
			}
			return level;
		}

		/// <summary>
		/// Recursively spends _exp against each level's per-level max exp, stepping the level up
		/// while enough remains. Example: max 100 at level 1 and 150 at level 2 with _exp 260 gives
		/// 1 -&gt; 2 (160 left) -&gt; 3 (10 left), so 3. There is no level cap here: the recursion
		/// stops at a level whose max column reads 0, such as one past the end of the table.
		/// </summary>
		public static int GetHeroNextLevel(int _exp, int level, int _starRank)
		{
			int maxExp = (int)GetMaxHeroExp(level, _starRank);

			if (maxExp > 0 && _exp >= maxExp)
			{
				_exp -= maxExp;
				// Each step adds one stack frame, so the recursion depth equals the number of
				// levels gained.
				level = GetHeroNextLevel(_exp, level + 1, _starRank);
			}

			return level;
		}
	}

	/// <summary>
	/// Accessors for the monster table keyed by monster UID.
	/// </summary>
	public class Monster
	{
		public const ClientTDBDefine.ClientTDBPath 							path	= ClientTDBDefine.ClientTDBPath.Monster;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG	table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster;

		public static bool Check( int _ID )
		{
			if( _ID <= 0 )	return false;

			int count	= (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster, (uint)_ID );
			if( count > 0 )		return true;

			return false;
		}
		public static int GetintColumn( int uid, FieldMonster.FIELD type )
		{
			uint value	= TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster, (uint)uid, (uint)type );

			return (int)value;
		}
		public static uint GetUINTColumn( int uid, FieldMonster.FIELD type )
		{
			return TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster, (uint)uid, (uint)type );
		}
		public static float GetFloatColumn( int uid, FieldMonster.FIELD type )
		{
			float value	= TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster, (uint)uid, (uint)type );
			return value;
		}
		public static string GetStringColumn( int uid, FieldMonster.FIELD type, bool localKey=false )
		{
			TDBLoader.StringClass value	= TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster, (uint)uid, (uint)type );
			if( localKey == true )
			{
				return Localization.Get(value.m_string);
			}
			return value.m_string;
		}

		/// <summary>
		/// Converts a slot index to a skill flag through ClientGameDefine.GetSkillType, then reads
		/// the matching column through the flag overload.
		/// </summary>
		public static int GetSkillWithSkillIndex(int uid, int skillIndex)
		{
			Hero_Skill.FLAG flag = ClientGameDefine.GetSkillType(skillIndex);
			return GetSkillWithSkillIndex(uid, flag);
		}

		/// <summary>
		/// Each of the four handled flags reads the monster column of the same name; any other flag
		/// returns 0.
		/// </summary>
		public static int GetSkillWithSkillIndex(int uid, Hero_Skill.FLAG flag)
		{
			switch (flag)
			{
			case Hero_Skill.FLAG.ACTIVE01:		return GetintColumn(uid, FieldMonster.FIELD.ACTIVE01);
			case Hero_Skill.FLAG.PASSIVE01:		return GetintColumn(uid, FieldMonster.FIELD.PASSIVE01);
			case Hero_Skill.FLAG.ACTIVE02:		return GetintColumn(uid, FieldMonster.FIELD.ACTIVE02);
			case Hero_Skill.FLAG.PASSIVE02:		return GetintColumn(uid, FieldMonster.FIELD.PASSIVE02);
			}
			return 0;
		}
	}

	public partial class MonsterStat
	{
		public const ClientTDBDefine.ClientTDBPath 						path	= ClientTDBDefine.ClientTDBPath.Monster;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG	table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Stat;

		/// <summary>
		/// Unlike the other Check methods, this does not look up the row. It accepts any ID from 1
		/// to the table's record count, for example 1 to 40 for 40 rows, so it matches real rows
		/// only when UIDs run contiguously from 1.
		/// </summary>
		public static bool	Check( int ID )
		{
			if( ID <= 0 )	return false;
			int count = (int)TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Stat);
			if( ID > count )
				return false;
			
			return true;
		}

		public static int	GetintColumn( int ID, FieldMonsterStat.FIELD type )
		{
			// Only non-positive IDs are filtered here; Check is not called, so IDs above the
			// record count still reach TDB.
			if( ID <= 0 )	return 0;

			uint value	= TDB.GetColumnIntValueByUID( ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Stat, (uint)ID, (uint)type );

			return (int)value;
		}
	}
}
