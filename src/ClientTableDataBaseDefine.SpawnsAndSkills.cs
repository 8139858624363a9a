/*
 * Static read-only accessors over TDB tables, with one nested class per table. The Monster file
 * holds monster stats and spawns; the Skill file holds the base, per-attribute, attack, buff, CC,
 * monster-skill and FX result tables. Each getter finds a record by UID, passes a column index
 * taken from a field enum, and casts the raw uint, float or StringClass result to the caller's
 * type. Check methods report whether a UID has any columns, so a caller can test a record before
 * reading it. String getters can treat the stored text as a key and return Localization.Get of it
 * instead. Skill adds attribute-keyed overloads that route to the per-attribute tables, and
 * FxResult builds on Skill to pick an attribute's effect ID.
 */
using UnityEngine;
using System.Collections.Generic;

using TDBLoader;

public partial class ClientTableDataBaseDefine
{
	public partial class MonsterStat	{
		/// <summary>
		/// Reads one float column of a Monster_Stat record. IDs of zero or below return 0f before
		/// any lookup, so a missing ID and a stored zero look alike to callers.
		/// </summary>
		public static float GetFloatColumn(int ID, FieldMonsterStat.FIELD type)
		{
			if(ID <= 0)
				return 0f;
			
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Stat, (uint)ID, (uint)type);
			return val;
		}
		
		/// <summary>
		/// Returns the column text, or its localized form when localKey is true. IDs of zero or
		/// below return an empty string without touching the database.
		/// </summary>
		public static string GetStringColumn(int ID, FieldMonsterStat.FIELD type, bool localKey = false)
		{
			if(ID <= 0)
				return string.Empty;
			
			StringClass temp = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Stat, (uint)ID, (uint)type);
			if(localKey)
				return Localization.Get(temp.m_string);
			return temp.m_string;
		}
	}
	
	/// <summary>
	/// Accessors for the Monster_Spawn table, where several rows can share a SPAWN_ID and each row
	/// names a monster and its level. Unlike the stat getters, the column getters here pass the ID
	/// through with no range guard.
	/// </summary>
	public class MonsterSpawn
	{
		/// <summary>
		/// Name the file and table this class reads. The methods below pass the same pair inline
		/// rather than through these constants.
		/// </summary>
		public const ClientTDBDefine.ClientTDBPath							path	= ClientTDBDefine.ClientTDBPath.Monster;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Spawn;
	
		public MonsterSpawn()
		{
			// empty
		}
		
		/// <summary>
		/// uid is unsigned, so this guard only rejects zero. Any other UID is answered by whether
		/// the table reports more than zero columns for it.
		/// </summary>
		public static bool Check(uint uid)
		{
			if(uid <= 0)
				return false;
	
			uint rtn = TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Monster,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Spawn, uid);
			// rtn is unsigned too, so this test is true only for a count of exactly zero.
			if(rtn <= 0)
				return false;
	
			return true;
		}
		
		public static int GetintColumn(int uid, FieldMonsterSpawn.FIELD type)
		{
			// The stored value is unsigned, and casting it to int in an unchecked context turns
			// values above int.MaxValue into negative numbers.
			uint val = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Spawn, (uint)uid, (uint)type);
			return (int)val;
		}
		
		public static float GetFloatColumn(int uid, FieldMonsterSpawn.FIELD type)
		{
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Spawn, (uint)uid, (uint)type);
			return val;
		}
		
		public static string GetStringColumn(uint uid, FieldMonsterSpawn.FIELD type, bool localKey = false)
		{
			StringClass item = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Spawn, (uint)uid, (uint)type);		
			if(localKey)
				return Localization.Get(item.m_string);
			return item.m_string;
		}
		
		/// <summary>
		/// Collects the distinct monsters of one spawn group by scanning every record in array
		/// order, so the cost grows with the whole table, not with the group. Both lists are
		/// appended to and never cleared. They stay parallel: entry i of _listLevel is the level
		/// for entry i of _listID.
		/// </summary>
		public static void GetMonsterList(int _spawnID, ref List<int> _listID, ref List<int> _listLevel)
		{
			uint recordCount = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Spawn);
			for(uint index=0; index < recordCount; index++)
			{
				// Comparing the int argument with this uint promotes both to long, so a negative
				// _spawnID matches no row.
				uint spawnID = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Spawn, index, (uint)FieldMonsterSpawn.FIELD.SPAWN_ID);
				if(_spawnID == spawnID)
				{
					uint monsterID = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Spawn, index, (uint)FieldMonsterSpawn.FIELD.MONSTER_ID);
					uint groupLevel = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Spawn, index, (uint)FieldMonsterSpawn.FIELD.MONSTER_LV);
				
					// Only the first row seen for a monster ID is kept. With rows (spawn 5,
					// monster 10, level 3), (5, 10, 4) and (5, 11, 2) and a _spawnID of 5, the
					// lists end as [10, 11] and [3, 2]; the level-4 row is dropped. An ID already
					// in _listID on entry also blocks its rows.
					if(false == _listID.Contains((int)monsterID))
					{
						_listID.Add((int)monsterID);
						_listLevel.Add((int)groupLevel);
					}
				}
			}
		}
	}

	/// <summary>
	/// Two families of accessors share this class. Overloads taking a uint UID and an attribute
	/// read one of the per-attribute skill tables using TypeSKILL columns. Overloads taking an int
	/// ID read the base Skill_Skill table using FieldSkill columns.
	/// </summary>
	public class Skill
	{
		/// <summary>
		/// These constants point at the base Skill_Skill table, which the int-ID overloads read.
		/// The attribute overloads choose their table at call time through GetTable.
		/// </summary>
		public const ClientTDBDefine.ClientTDBPath							path	= ClientTDBDefine.ClientTDBPath.Skill;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill;

		public Skill()
		{
			// empty
		}
		
		/// <summary>
		/// Maps an attribute to its per-attribute skill table. Dark is both the DARK case and the
		/// starting value, so EARTH and any other attribute besides FIRE, WATER and WIND resolve to
		/// the dark table.
		/// </summary>
		public static DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG GetTable(TypeATTRIBUTE.ATTRIBUTE _attributeType)
		{
			DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Dark;
			if(_attributeType == TypeATTRIBUTE.ATTRIBUTE.DARK)
				table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Dark;
			else if(_attributeType == TypeATTRIBUTE.ATTRIBUTE.FIRE)
				table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Fire;
			else if(_attributeType == TypeATTRIBUTE.ATTRIBUTE.WATER)
				table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Water;
			else if(_attributeType == TypeATTRIBUTE.ATTRIBUTE.WIND)
				table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Wind;
			
			return table;
		}
		
		/// <summary>
		/// Tests the UID against the table chosen by GetTable, so a UID present only in another
		/// attribute's table reports false.
		/// </summary>
		public static bool	Check(uint uid, TypeATTRIBUTE.ATTRIBUTE _attributeType)
		{
			if(uid <= 0)
				return false;
			
			DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = GetTable(_attributeType);
			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Skill, table , uid);
			if(count > 0)
				return true;

			return false;
		}
		
		public static int GetIntColumn(uint _uid, TypeATTRIBUTE.ATTRIBUTE _attributeType, TypeSKILL.SKILL _fieldType)
		{
			DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = GetTable(_attributeType);
			
			// TypeSKILL values are one higher than the column they select: a field whose value is
			// 3 reads column 2. The float and string overloads below apply the same offset.
			uint val = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Skill, table, (uint)(_uid), (uint)(_fieldType-1));
			return (int)val;
		}
		
		public static float GetFloatColumn(uint _uid, TypeATTRIBUTE.ATTRIBUTE _attributeType, TypeSKILL.SKILL _fieldType)
		{
			DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = GetTable(_attributeType);
				
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Skill, table, (uint)(_uid), (uint)(_fieldType-1));
			return val;
		}

		public static string GetStringColumn(uint _uid, TypeATTRIBUTE.ATTRIBUTE _attributeType, TypeSKILL.SKILL _fieldType, bool localKey = false)
		{
			DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = GetTable(_attributeType);
			
			StringClass temp = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Skill, table, (uint)(_uid), (uint)(_fieldType-1));
			if(localKey)
				return Localization.Get(temp.m_string);
			return temp.m_string;
		}
		
		/// <summary>
		/// Checks the base Skill_Skill table and rejects IDs of zero or below before the lookup.
		/// </summary>
		public static bool	Check(int _ID)
		{
			if(_ID <= 0)
				return false;
	
			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Skill, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill, (uint)(_ID));
			if(count > 0)
				return true;

			return false;
		}
		
		/// <summary>
		/// Unlike the attribute overloads, FieldSkill values are used directly as column indexes
		/// with no offset. Non-positive IDs return 0 without a lookup.
		/// </summary>
		public static int GetIntColumn(int _ID, FieldSkill.FIELD _type)
		{
			if(_ID <= 0)
				return 0;
			
			uint val = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Skill, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill, (uint)(_ID), (uint)(_type));
			return (int)val;
		}
		
		public static float GetFloatColumn(int _ID, FieldSkill.FIELD _type)
		{
			if(_ID <= 0)
				return 0f;
			
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Skill, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill, (uint)(_ID), (uint)(_type));
			return val;
		}
		
		public static string GetStringColumn(int _ID, FieldSkill.FIELD _type, bool localKey = false)
		{
			if(_ID <= 0)
				return string.Empty;
			
			StringClass temp = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Skill, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill, (uint)(_ID), (uint)(_type));
			if(localKey)
				return Localization.Get(temp.m_string);
			return temp.m_string;
		}
	}
	
	/// <summary>
	/// Accessors for the Skill_Fx_Result table, plus helpers that turn stored integers into a
	/// boolean flag or an enum name, or look up an attribute's effect ID.
	/// </summary>
	public class FxResult
	{
		public const ClientTDBDefine.ClientTDBPath							path	= ClientTDBDefine.ClientTDBPath.Skill;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG	table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Fx_Result;

		public FxResult()
		{
			// empty
		}
		
		public static bool	Check(int _ID)
		{
			if(_ID <= 0)
				return false;
	
			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Fx_Result, (uint)(_ID));
			if(count > 0)
				return true;

			return false;
		}
		
		/// <summary>
		/// Treats a column as a flag that is true only when the int read back is above zero. Zero,
		/// non-positive IDs and stored values that the int cast turns negative all give false.
		/// </summary>
		public static bool GetBoolColumn(int _ID, FieldFxResult.FIELD _type)
		{
			bool rtn = false;
			if(GetintColumn(_ID, _type) > 0)
				rtn = true;
			return rtn;
		}
		
		
		public static int GetintColumn(int _ID, FieldFxResult.FIELD _type)
		{
			if(_ID <= 0)
				return 0;
			
			uint val = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Fx_Result, (uint)(_ID), (uint)(_type));
			return (int)val;
		}
		
		public static float GetFloatColumn(int _ID, FieldFxResult.FIELD _type)
		{
			if(_ID <= 0)
				return 0f;
			
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Fx_Result, (uint)(_ID), (uint)(_type));
			return val;
		}
		
		public static string GetStringColumn(int _ID, FieldFxResult.FIELD _type, bool localKey = false)
		{
			if(_ID <= 0)
				return string.Empty;
			
			StringClass temp = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Fx_Result, (uint)(_ID), (uint)(_type));
			if(localKey)
				return Localization.Get(temp.m_string);
			return temp.m_string;
		}
		
		public struct FxResultInfo	{
			public bool SetFxResultTableData(int _fxIndex)	
			{
				return false;
			}
		}	
		
		
		public static int GetValue(int _ID)
		{
			return 0;
		}
		
		/// <summary>
		/// Reads RESULT_DAMAGE_ADD_VALUE_TYPE and returns the name of the matching
		/// TypeUNITSTATUS.UNIT_STATUS member. For a value with no matching member, Enum.ToString
		/// returns its digits. A non-positive _fxID reads as 0 and yields the name or digits for 0.
		/// </summary>
		public static string GetFxAddValueTypeString(int _fxID)
		{
			TypeUNITSTATUS.UNIT_STATUS rtn = (TypeUNITSTATUS.UNIT_STATUS)ClientTableDataBaseDefine.FxResult.GetintColumn( _fxID, FieldFxResult.FIELD.RESULT_DAMAGE_ADD_VALUE_TYPE);	
			return rtn.ToString();
		}
		
		/// <summary>
		/// Picks the Skill_Skill column that holds the given attribute's effect ID and reads it
		/// through Skill.GetIntColumn(int, FieldSkill.FIELD), so a non-positive _skillID returns 0.
		/// Attributes outside the listed cases fall back to the ID column and return the skill's
		/// own stored ID.
		/// </summary>
		public static int GetAttributeFXID(int _skillID, TypeATTRIBUTE.ATTRIBUTE _attribute)
		{
			switch(_attribute)
			{
			case TypeATTRIBUTE.ATTRIBUTE.DARK: return ClientTableDataBaseDefine.Skill.GetIntColumn(_skillID, FieldSkill.FIELD.DARK_ATTRIBUTE_EFFECT);
			case TypeATTRIBUTE.ATTRIBUTE.FIRE: return ClientTableDataBaseDefine.Skill.GetIntColumn(_skillID, FieldSkill.FIELD.FIRE_ATTRIBUTE_EFFECT);
			case TypeATTRIBUTE.ATTRIBUTE.WIND: return ClientTableDataBaseDefine.Skill.GetIntColumn(_skillID, FieldSkill.FIELD.LIGHT_ATTRIBUTE_EFFECT);
			case TypeATTRIBUTE.ATTRIBUTE.WATER: return ClientTableDataBaseDefine.Skill.GetIntColumn(_skillID, FieldSkill.FIELD.WATER_ATTRIBUTE_EFFECT);
			case TypeATTRIBUTE.ATTRIBUTE.EARTH: return ClientTableDataBaseDefine.Skill.GetIntColumn(_skillID, FieldSkill.FIELD.EARTH_ATTRIBUTE_EFFECT);
			default: return ClientTableDataBaseDefine.Skill.GetIntColumn(_skillID, FieldSkill.FIELD.ID);
			}
			
		}
	}
	
	/// <summary>
	/// Direct accessors for the dark-attribute skill table, using FieldSkillDark indexes with no
	/// offset. Skill_Light, Skill_Fire, Skill_Water and Skill_Wind below follow the same layout for
	/// their own tables.
	/// </summary>
	public class Skill_Dark
	{
		public const ClientTDBDefine.ClientTDBPath							path	= ClientTDBDefine.ClientTDBPath.Skill;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Dark;

		public Skill_Dark()	{
			// empty
		}
		
		public static bool	Check(uint uid)
		{
			if(uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Dark, uid);
			if(count > 0)
				return true;

			return false;
		}
		
		/// <summary>
		/// There is no ID guard here: a UID of zero goes straight to the lookup, and the uint
		/// result is cast to int.
		/// </summary>
		public static int GetIntColumn(uint _uid, FieldSkillDark.FIELD type)
		{
			uint val = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Dark, _uid, (uint)type);
			return (int)val;
		}

		public static float GetFloatColumn(uint _uid, FieldSkillDark.FIELD type)
		{
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Dark, _uid, (uint)type);
			return val;
		}

		public static string GetStringColumn(uint _uid, FieldSkillDark.FIELD type, bool localKey = false)
		{
			StringClass item = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Dark, _uid, (uint)type);		
			if(localKey)
				return Localization.Get(item.m_string);
			return item.m_string;
		}
	}
	
	/// <summary>
	/// Same layout as Skill_Dark over the light table. Skill.GetTable never returns this table, so
	/// its attribute overloads cannot read it.
	/// </summary>
	public class Skill_Light
	{
		public const ClientTDBDefine.ClientTDBPath							path	= ClientTDBDefine.ClientTDBPath.Skill;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Light;

		public	Skill_Light()	{
			// empty
		}

		public static bool	Check(uint uid)
		{
			if(uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Light, uid);
			if(count > 0)
				return true;

			return false;
		}

		public static int GetIntColumn(uint _uid, FieldSkillLight.FIELD type)
		{
			uint val = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Light, _uid, (uint)type);
			return (int)val;
		}

		public static float GetFloatColumn(uint _uid, FieldSkillLight.FIELD type)
		{
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Light, _uid, (uint)type);
			return val;
		}

		public static string GetStringColumn(uint _uid, FieldSkillLight.FIELD type, bool localKey = false)
		{
			StringClass item = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Light, _uid, (uint)type);		
			if(localKey)
				return Localization.Get(item.m_string);
			return item.m_string;
		}
	}
	
	/// <summary>
	/// Fire-table counterpart of Skill_Dark. Skill.GetTable resolves FIRE to this same table but
	/// indexes its columns with TypeSKILL minus one instead of FieldSkillFire.
	/// </summary>
	public class Skill_Fire
	{
		public const ClientTDBDefine.ClientTDBPath							path	= ClientTDBDefine.ClientTDBPath.Skill;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Fire;

		public Skill_Fire()	{
			// empty
		}
		
		public static bool	Check(uint uid)
		{
			if(uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Fire, uid);
			if(count > 0)
				return true;

			return false;
		}

		public static int GetIntColumn(uint _uid, FieldSkillFire.FIELD type)
		{
			uint val = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Fire, _uid, (uint)type);
			return (int)val;
		}

		public static float GetFloatColumn(uint _uid, FieldSkillFire.FIELD type)
		{
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Fire, _uid, (uint)type);
			return val;
		}

		public static string GetStringColumn(uint _uid, FieldSkillFire.FIELD type, bool localKey = false)
		{
			StringClass item = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Fire, _uid, (uint)type);		
			if(localKey)
				return Localization.Get(item.m_string);
			return item.m_string;
		}
	}
	
	/// <summary>
	/// Water-table counterpart of Skill_Dark. Skill.GetTable resolves WATER to this table, using
	/// TypeSKILL minus one as the column index.
	/// </summary>
	public class Skill_Water
	{
		public const ClientTDBDefine.ClientTDBPath							path	= ClientTDBDefine.ClientTDBPath.Skill;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Water;

		public Skill_Water()	{
			// empty
		}
		
		public static bool	Check(uint uid)
		{
			if(uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Water, uid);
			if(count > 0)
				return true;

			return false;
		}

		public static int GetIntColumn(uint _uid, FieldSkillWater.FIELD type)
		{
			uint val = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Water, _uid, (uint)type);
			return (int)val;
		}

		public static float GetFloatColumn(uint _uid, FieldSkillWater.FIELD type)
		{
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Water, _uid, (uint)type);
			return val;
		}

		public static string GetStringColumn(uint _uid, FieldSkillWater.FIELD type, bool localKey = false)
		{
			StringClass item = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Water, _uid, (uint)type);		
			if(localKey)
				return Localization.Get(item.m_string);
			return item.m_string;
		}
	}
	
	/// <summary>
	/// Wind-table counterpart of Skill_Dark. Skill.GetTable resolves WIND to this table, using
	/// TypeSKILL minus one as the column index.
	/// </summary>
	public class Skill_Wind
	{
		public const ClientTDBDefine.ClientTDBPath							path	= ClientTDBDefine.ClientTDBPath.Skill;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Wind;

		public Skill_Wind()	{
			// empty
		}
		
		public static bool	Check(uint uid)
		{
			if(uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Wind, uid);
			if(count > 0)
				return true;

			return false;
		}

		public static int GetIntColumn(uint _uid, FieldSkillWind.FIELD type)
		{
			uint val = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Wind, _uid, (uint)type);
			return (int)val;
		}

		public static float GetFloatColumn(uint _uid, FieldSkillWind.FIELD type)
		{
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Wind, _uid, (uint)type);
			return val;
		}

		public static string GetStringColumn(uint _uid, FieldSkillWind.FIELD type, bool localKey = false)
		{
			StringClass item = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Wind, _uid, (uint)type);		
			if(localKey)
				return Localization.Get(item.m_string);
			return item.m_string;
		}
	}	
	
	/// <summary>
	/// Accessors for the Skill_Attack table, keyed by UID with FieldAttack column indexes. Only
	/// Check guards against a zero UID.
	/// </summary>
	public class Skill_Attack
	{
		public const ClientTDBDefine.ClientTDBPath							path	= ClientTDBDefine.ClientTDBPath.Skill;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Attack;

		public Skill_Attack()	{
			// empty
		}
		
		public static bool	Check(uint uid)
		{
			if(uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Attack, uid);
			if(count > 0)
				return true;

			return false;
		}

		public static int GetIntColumn(uint _uid, FieldAttack.FIELD type)
		{
			uint val = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Attack, _uid, (uint)type);
			return (int)val;
		}

		public static float GetFloatColumn(uint _uid, FieldAttack.FIELD type)
		{
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Attack, _uid, (uint)type);
			return val;
		}

		public static string GetStringColumn(uint _uid, FieldAttack.FIELD type, bool localKey = false)
		{
			StringClass item = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Attack, _uid, (uint)type);		
			if(localKey)
				return Localization.Get(item.m_string);
			return item.m_string;
		}
	}	
	
	/// <summary>
	/// Accessors for the Skill_Buff table, keyed by UID with FieldBuff column indexes. Only Check
	/// guards against a zero UID.
	/// </summary>
	public class Skill_Buff
	{
		public const ClientTDBDefine.ClientTDBPath							path	= ClientTDBDefine.ClientTDBPath.Skill;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Buff;

		public Skill_Buff()	{
			// empty
		}
		
		public static bool	Check(uint uid)
		{
			if(uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Buff, uid);
			if(count > 0)
				return true;

			return false;
		}

		public static int GetIntColumn(uint _uid, FieldBuff.FIELD type)
		{
			uint val = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Buff, _uid, (uint)type);
			return (int)val;
		}

		public static float GetFloatColumn(uint _uid, FieldBuff.FIELD type)
		{
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Buff, _uid, (uint)type);
			return val;
		}

		public static string GetStringColumn(uint _uid, FieldBuff.FIELD type, bool localKey = false)
		{
			StringClass item = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Buff, _uid, (uint)type);		
			if(localKey)
				return Localization.Get(item.m_string);
			return item.m_string;
		}
	}
	
	/// <summary>
	/// Accessors for the Skill_CC table, keyed by UID with FieldCC column indexes. Only Check
	/// guards against a zero UID.
	/// </summary>
	public class Skill_CC
	{
		public const ClientTDBDefine.ClientTDBPath							path	= ClientTDBDefine.ClientTDBPath.Skill;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_CC;

		public Skill_CC()	{
			// empty
		}
		
		public static bool	Check(uint uid)
		{
			if(uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_CC, uid);
			if(count > 0)
				return true;

			return false;
		}

		public static int GetIntColumn(uint _uid, FieldCC.FIELD type)
		{
			uint val = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_CC, _uid, (uint)type);
			return (int)val;
		}

		public static float GetFloatColumn(uint _uid, FieldCC.FIELD type)
		{
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_CC, _uid, (uint)type);
			return val;
		}

		public static string GetStringColumn(uint _uid, FieldCC.FIELD type, bool localKey = false)
		{
			StringClass item = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_CC, _uid, (uint)type);		
			if(localKey)
				return Localization.Get(item.m_string);
			return item.m_string;
		}
	}
	
	/// <summary>
	/// Accessors for the Skill_Skill_Monster table, keyed by UID with FieldSkillMonster column
	/// indexes. Only Check guards against a zero UID.
	/// </summary>
	public class Skill_Monster
	{
		public const ClientTDBDefine.ClientTDBPath							path	= ClientTDBDefine.ClientTDBPath.Skill;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Monster;

		public Skill_Monster()	{
			// empty
		}
		
		public static bool	Check(uint uid)
		{
			if(uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Monster, uid);
			if(count > 0)
				return true;

			return false;
		}

		public static int GetIntColumn(uint _uid, FieldSkillMonster.FIELD type)
		{
			uint val = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Monster, _uid, (uint)type);
			return (int)val;
		}

		public static float GetFloatColumn(uint _uid, FieldSkillMonster.FIELD type)
		{
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Monster, _uid, (uint)type);
			return val;
		}

		public static string GetStringColumn(uint _uid, FieldSkillMonster.FIELD type, bool localKey = false)
		{
			StringClass item = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Skill_Monster, _uid, (uint)type);		
			// This getter alone returns an empty string when the lookup yields no StringClass,
			// before localization is considered.
			if(item == null)
				return string.Empty;
			
			if(localKey)
				return Localization.Get(item.m_string);
			return item.m_string;
		}
	}
	
	public partial class Skill_Attack_Monster
	{
		/// <summary>
		/// Name the file and table for Skill_Attack_Monster, which is declared partial like
		/// MonsterStat and reads columns by FieldAttackMonster index with no offset.
		/// </summary>
		public const ClientTDBDefine.ClientTDBPath							path	= ClientTDBDefine.ClientTDBPath.Skill;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table	= DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Attack_Monster;

		public Skill_Attack_Monster()	{
			// empty
		}
		
		public static bool	Check(uint uid)
		{
			if(uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Attack_Monster, uid);
			if(count > 0)
				return true;

			return false;
		}

		public static int GetIntColumn(uint _uid, FieldAttackMonster.FIELD type)
		{
			uint val = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Attack_Monster, _uid, (uint)type);
			// Same unsigned-to-int cast as the other integer getters, so stored values above
			// int.MaxValue come back negative.
			return (int)val;
		}

		public static float GetFloatColumn(uint _uid, FieldAttackMonster.FIELD type)
		{
			float val = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Skill,DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Skill_Attack_Monster, _uid, (uint)type);
			return val;
		}
	}	
}
