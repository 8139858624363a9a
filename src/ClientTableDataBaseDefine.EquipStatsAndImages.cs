/*
 * Read-only accessors over TDB tables for account, item and hero data. Each nested class reads
 * from one TDB path and one table, and hands int, float or string column reads for a record UID
 * straight to TDB. String reads can pass through Localization.Get. Lookup methods scan rows by
 * array position from 0 to the record count, test a column, and turn the matching row into its UID
 * with GetRecordUIDByArrayIndex. Help and ImageManager walk UIDs 1 through the record count
 * instead, so they rely on UIDs running without gaps. The banner fill methods write into
 * caller-sized arrays, which should be sized first with the matching count method.
 */
using System.Collections.Generic;

public partial class ClientTableDataBaseDefine
{
	public partial class AccountExp
	{
		/// <summary>
		/// Scans Account_Account_Exp rows in array order and compares column 0 of each row with
		/// level. The first match writes that row's UID into uid and returns true. With no match it
		/// returns false and leaves uid unchanged, so the caller's starting value survives. For
		/// example, if row 2 holds 5 in column 0, GetUID(5, ref uid) sets uid to row 2's UID.
		/// </summary>
		public static bool GetUID(int level, ref uint uid)
		{
			uint recordCount = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp);
			for (uint row = 0u; row < recordCount; row += 1u)
			{
				uint columnIntValueByArrayIndex = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp, row, 0u);
				// Column 0 comes back as a uint and is cast to int before the compare. A stored
				// value of 2^31 or more turns negative and can only match a negative level.
				if (level == (int)columnIntValueByArrayIndex)
				{
					uid = TDB.GetRecordUIDByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp, row);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Looks up level in _awakeData after a uint cast and returns -1 when the key is absent. A
		/// negative level becomes a large key, for example -1 becomes 4294967295, so it only hits
		/// if such a key is stored.
		/// </summary>
		public static int GetintStackMandolin(int level)
		{
			if (!ClientTableDataBaseDefine.AccountExp._awakeData.ContainsKey((uint)level))
			{
				return -1;
			}
			return (int)ClientTableDataBaseDefine.AccountExp._awakeData[(uint)level];
		}

		/// <summary>
		/// Works in two steps. GetUID turns the level into a record UID, then the requested column
		/// is read by that UID. -1 is returned when no row carries the level. A stored column value
		/// of uint.MaxValue also comes back as -1 after the cast.
		/// </summary>
		public static int GetintColumnByLevel(int level, FieldAccountExp.FIELD type)
		{
			uint uid = 0u;
			if (!ClientTableDataBaseDefine.AccountExp.GetUID(level, ref uid))
			{
				return -1;
			}
			uint columnIntValueByUID = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp, uid, (uint)type);
			return (int)columnIntValueByUID;
		}
	}

	public class EquipmentStat
	{
		/// <summary>
		/// The path and table constants repeat the enum values that every method below spells out
		/// directly. Editing them does not change which table the methods read.
		/// </summary>
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Item;

		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Status;

		/// <summary>
		/// Rejects zero and negative UIDs before TDB is queried. Otherwise a record counts as
		/// present when TDB reports at least one column for that UID.
		/// </summary>
		public static bool Check(int uid)
		{
			if (uid <= 0)
			{
				return false;
			}
			int columnCount = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Status, (uint)uid);
			return columnCount > 0;
		}

		public static int GetintColumn(int uid, FieldEquipmentStatus.FIELD type)
		{
			// The uint from TDB is reinterpreted as int, so values of 2^31 or more come out
			// negative.
			uint columnIntValueByUID = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Status, (uint)uid, (uint)type);
			return (int)columnIntValueByUID;
		}

		public static float GetFloatColumn(int uid, FieldEquipmentStatus.FIELD type)
		{
			float columnFloatValueByUID = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Status, (uint)uid, (uint)type);
			return columnFloatValueByUID;
		}

		/// <summary>
		/// When localKey is true, the stored string is used as a localization key and the
		/// translated text is returned. Otherwise the raw m_string is returned as stored.
		/// </summary>
		public static string GetStringColumn(int uid, FieldEquipmentStatus.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass columnStrValueByUID = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Status, (uint)uid, (uint)type);
			if (localKey)
			{
				return Localization.Get(columnStrValueByUID.m_string);
			}
			return columnStrValueByUID.m_string;
		}
	}

	public class WeaponUpgrade
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Item;

		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Weapon_Upgrade;

		public static int GetintColumn(int uid, FieldWeaponUpgrade.FIELD type)
		{
			uint columnIntValueByUID = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Weapon_Upgrade, (uint)uid, (uint)type);
			return (int)columnIntValueByUID;
		}

		public static float GetFloatColumn(int uid, FieldWeaponUpgrade.FIELD type)
		{
			float columnFloatValueByUID = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Weapon_Upgrade, (uint)uid, (uint)type);
			return columnFloatValueByUID;
		}

		public static string GetStringColumn(int uid, FieldWeaponUpgrade.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass columnStrValueByUID = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Weapon_Upgrade, (uint)uid, (uint)type);
			if (localKey)
			{
				return Localization.Get(columnStrValueByUID.m_string);
			}
			return columnStrValueByUID.m_string;
		}

		/// <summary>
		/// Finds the record whose column 0 equals grade and returns its UID. The scan stops at the
		/// first match in array order and returns 0 when no row matches. For example, if grade 3
		/// sits in row 4, the result is row 4's UID.
		/// </summary>
		public static int GetUniqueID(int grade)
		{
			int result = 0;
			uint recordCount = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Weapon_Upgrade);
			for (uint row = 0u; row < recordCount; row += 1u)
			{
				uint columnIntValueByArrayIndex = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Weapon_Upgrade, row, 0u);
				// Both sides widen to long, the int grade and the uint column, so nothing wraps. A
				// negative grade can never equal a stored value.
				if (grade == (long)columnIntValueByArrayIndex)
				{
					result = (int)TDB.GetRecordUIDByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Weapon_Upgrade, row);
					break;
				}
			}
			return result;
		}
	}

	public class EquipmentEnchantStat
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Item;

		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant_Status;

		public static bool Check(int uid)
		{
			if (uid <= 0)
			{
				return false;
			}
			int columnCount = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant_Status, (uint)uid);
			return columnCount > 0;
		}

		public static int GetintColumn(int uid, FieldEquipmentEnchantStatus.FIELD type)
		{
			uint columnIntValueByUID = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant_Status, (uint)uid, (uint)type);
			return (int)columnIntValueByUID;
		}

		public static float GetFloatColumn(int uid, FieldEquipmentEnchantStatus.FIELD type)
		{
			float columnFloatValueByUID = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant_Status, (uint)uid, (uint)type);
			return columnFloatValueByUID;
		}

		public static string GetStringColumn(int uid, FieldEquipmentEnchantStatus.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass columnStrValueByUID = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant_Status, (uint)uid, (uint)type);
			if (localKey)
			{
				return Localization.Get(columnStrValueByUID.m_string);
			}
			return columnStrValueByUID.m_string;
		}

		/// <summary>
		/// Maps an EquipmentStatus field to the column index of the enchant-status field with the
		/// same member name. The status enum is turned into its name. Each column index of the
		/// enchant record, from 0 to below the column count, is then cast to
		/// FieldEquipmentEnchantStatus.FIELD and its name compared. The first equal index is
		/// returned, otherwise -1.
		/// </summary>
		public static int GetFieldIndex(int uid, FieldEquipmentStatus.FIELD fieldEnum)
		{
			string statusFieldName = fieldEnum.ToString();
			string enchantFieldName = string.Empty;
			// When uid has no enchant record the column count is 0, the loop does not run, and the
			// method returns -1.
			int columnCountByUID = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant_Status, (uint)uid);
			int column = 0;
			while (column < columnCountByUID)
			{
				// An index that is not a defined enum member formats as its digits, so it cannot
				// equal a named status field.
				enchantFieldName = ((FieldEquipmentEnchantStatus.FIELD)column).ToString();
				if (statusFieldName == enchantFieldName)
				{
					return column;
				}
				column++;
			}
			return -1;
		}
	}

	public class Help
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Account;

		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Help;

		/// <summary>
		/// Same existence rule as the other Check methods: a positive ID and at least one column
		/// for it in Account_Help.
		/// </summary>
		public static bool Check(int _ID)
		{
			if (_ID <= 0)
			{
				return false;
			}
			int columnCount = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Help, (uint)_ID);
			return columnCount > 0;
		}

		public static int GetintColumn(int uid, FieldHelp.FIELD type)
		{
			uint columnIntValueByUID = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Help, (uint)uid, (uint)type);
			return (int)columnIntValueByUID;
		}

		public static float GetFloatColumn(int uid, FieldHelp.FIELD type)
		{
			float columnFloatValueByUID = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Help, (uint)uid, (uint)type);
			return columnFloatValueByUID;
		}

		public static string GetStringColumn(int uid, FieldHelp.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass columnStrValueByUID = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Help, (uint)uid, (uint)type);
			if (localKey)
			{
				return Localization.Get(columnStrValueByUID.m_string);
			}
			return columnStrValueByUID.m_string;
		}

		/// <summary>
		/// The record count is the upper bound for the UID walks below, which treat UIDs as 1
		/// through this count.
		/// </summary>
		public static uint GetRecordCount()
		{
			return TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Help);
		}

		/// <summary>
		/// Reads by row position (0 to count - 1), not by UID. A negative arrayIndex becomes a very
		/// large uint after the cast.
		/// </summary>
		public static uint GetIntColumnByArrayIndex(int arrayIndex, FieldHelp.FIELD type)
		{
			return TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Help, (uint)arrayIndex, (uint)type);
		}

		public static string GetStringColumnByArrayIndex(int arrayIndex, FieldHelp.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass columnStrValueByArrayIndex = TDB.GetColumnStrValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Help, (uint)arrayIndex, (uint)type);
			if (localKey)
			{
				return Localization.Get(columnStrValueByArrayIndex.m_string);
			}
			return columnStrValueByArrayIndex.m_string;
		}

		/// <summary>
		/// Walks UIDs 1 through the record count and reads the Tab column of each. For rows whose
		/// Tab equals the requested HELP value, it appends the localized Tab_name and LocalKey
		/// strings. Both lists are appended to, never cleared, and must already exist. They stay
		/// index-aligned because they are added together. Example: 3 records with Tab 1, 2, 1 and
		/// GetType 1 add entries for UIDs 1 and 3.
		/// </summary>
		public static void GetTypeCount(TypeHELP.HELP GetType, ref List<string> GetButtonNameList, ref List<string> GetDescLocalKeyList)
		{
			// The count plus one is summed as a uint and then cast, and it serves as the exclusive
			// loop bound. With 0 records it is 1, so the loop does not run.
			int endUid = (int)(ClientTableDataBaseDefine.Help.GetRecordCount() + 1u);
			for (int i = 1; i < endUid; i++)
			{
				if (ClientTableDataBaseDefine.Help.GetintColumn(i, FieldHelp.FIELD.Tab) == (int)GetType)
				{
					GetButtonNameList.Add(ClientTableDataBaseDefine.Help.GetStringColumn(i, FieldHelp.FIELD.Tab_name, true));
					GetDescLocalKeyList.Add(ClientTableDataBaseDefine.Help.GetStringColumn(i, FieldHelp.FIELD.LocalKey, true));
				}
			}
		}

		/// <summary>
		/// Appends one HELP value per UID in UID order, duplicates included. A help type shared by
		/// several rows appears more than once.
		/// </summary>
		public static void GetTypeList(ref List<TypeHELP.HELP> GetTypeList)
		{
			int endUid = (int)(ClientTableDataBaseDefine.Help.GetRecordCount() + 1u);
			for (int i = 1; i < endUid; i++)
			{
				GetTypeList.Add((TypeHELP.HELP)ClientTableDataBaseDefine.Help.GetintColumn(i, FieldHelp.FIELD.Tab));
			}
		}

		/// <summary>
		/// Returns the BackGround string, not localized, of the first UID whose Tab matches.
		/// Returns an empty string when no row matches.
		/// </summary>
		public static string GetSpriteName(TypeHELP.HELP TargetHelpType)
		{
			int endUid = (int)(ClientTableDataBaseDefine.Help.GetRecordCount() + 1u);
			for (int i = 1; i < endUid; i++)
			{
				if (ClientTableDataBaseDefine.Help.GetintColumn(i, FieldHelp.FIELD.Tab) == (int)TargetHelpType)
				{
					return ClientTableDataBaseDefine.Help.GetStringColumn(i, FieldHelp.FIELD.BackGround, false);
				}
			}
			return string.Empty;
		}
	}

	public class AccountChangeReward
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Account;

		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Change_Reward;

		/// <summary>
		/// A positive ID with at least one column in Account_Account_Change_Reward counts as an
		/// existing reward record.
		/// </summary>
		public static bool Check(int _ID)
		{
			if (_ID <= 0)
			{
				return false;
			}
			int columnCount = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Change_Reward, (uint)_ID);
			return columnCount > 0;
		}

		public static int GetintColumn(int uid, FieldAccountChangeReward.FIELD type)
		{
			uint columnIntValueByUID = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Change_Reward, (uint)uid, (uint)type);
			return (int)columnIntValueByUID;
		}

		public static float GetFloatColumn(int uid, FieldAccountChangeReward.FIELD type)
		{
			float columnFloatValueByUID = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Change_Reward, (uint)uid, (uint)type);
			return columnFloatValueByUID;
		}

		public static string GetStringColumn(int uid, FieldAccountChangeReward.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass columnStrValueByUID = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Change_Reward, (uint)uid, (uint)type);
			if (localKey)
			{
				return Localization.Get(columnStrValueByUID.m_string);
			}
			return columnStrValueByUID.m_string;
		}

		/// <summary>
		/// Together with the ByArrayIndex readers, this allows walking every row without knowing
		/// the UIDs.
		/// </summary>
		public static uint GetRecordCount()
		{
			return TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Change_Reward);
		}

		/// <summary>
		/// Row position rather than UID. The uint value is returned without an int cast, so large
		/// stored values keep their sign-free form.
		/// </summary>
		public static uint GetIntColumnByArrayIndex(int arrayIndex, FieldAccountChangeReward.FIELD type)
		{
			return TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Change_Reward, (uint)arrayIndex, (uint)type);
		}

		public static string GetStringColumnByArrayIndex(int arrayIndex, FieldAccountChangeReward.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass columnStrValueByArrayIndex = TDB.GetColumnStrValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Change_Reward, (uint)arrayIndex, (uint)type);
			if (localKey)
			{
				return Localization.Get(columnStrValueByArrayIndex.m_string);
			}
			return columnStrValueByArrayIndex.m_string;
		}
	}

	public class AtlasManager
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Account;

		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Atlas_Manager;

		/// <summary>
		/// Zero and negative UIDs fail at once. Otherwise the atlas record exists when TDB reports
		/// columns for it.
		/// </summary>
		public static bool Check(int uid)
		{
			if (uid <= 0)
			{
				return false;
			}
			int columnCount = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Atlas_Manager, (uint)uid);
			return columnCount > 0;
		}

		public static int GetintColumn(int uid, FieldAtlasManager.FIELD type)
		{
			uint columnIntValueByUID = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Atlas_Manager, (uint)uid, (uint)type);
			return (int)columnIntValueByUID;
		}

		public static float GetFloatColumn(int uid, FieldAtlasManager.FIELD type)
		{
			float columnFloatValueByUID = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Atlas_Manager, (uint)uid, (uint)type);
			return columnFloatValueByUID;
		}

		public static string GetStringColumn(int uid, FieldAtlasManager.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass columnStrValueByUID = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Atlas_Manager, (uint)uid, (uint)type);
			if (localKey)
			{
				return Localization.Get(columnStrValueByUID.m_string);
			}
			return columnStrValueByUID.m_string;
		}

		/// <summary>
		/// Compares column 2 of each row, read as an atlas type, with type. Returns the first
		/// matching row's UID, or 0 when none matches. Zero is never accepted by Check, so callers
		/// can treat it as "not found".
		/// </summary>
		public static int GetUniqueID(TypeATLAS.ATLAS type)
		{
			uint recordCount = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Atlas_Manager);
			int result = 0;
			for (uint row = 0u; row < recordCount; row += 1u)
			{
				TypeATLAS.ATLAS atlas = (TypeATLAS.ATLAS)TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Atlas_Manager, row, 2u);
				if (atlas == type)
				{
					result = (int)TDB.GetRecordUIDByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Atlas_Manager, row);
					return result;
				}
			}
			return 0;
		}

		/// <summary>
		/// Compares column 0 of each row as a string with abName using string equality, which is
		/// ordinal and case-sensitive. Returns the first matching UID, or 0.
		/// </summary>
		public static int GetUniqueID(string abName)
		{
			int result = 0;
			uint recordCount = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Atlas_Manager);
			for (uint row = 0u; row < recordCount; row += 1u)
			{
				string m_string = TDB.GetColumnStrValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Atlas_Manager, row, 0u).m_string;
				if (m_string == abName)
				{
					result = (int)TDB.GetRecordUIDByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Atlas_Manager, row);
					break;
				}
			}
			return result;
		}
	}

	public class ImageManager
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Account;

		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Image_Manager;

		/// <summary>
		/// A positive UID with at least one column in Account_Image_Manager counts as an existing
		/// image record.
		/// </summary>
		public static bool Check(int uid)
		{
			if (uid <= 0)
			{
				return false;
			}
			int columnCount = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Image_Manager, (uint)uid);
			return columnCount > 0;
		}

		public static int GetintColumn(int uid, FieldImageManager.FIELD type)
		{
			uint columnIntValueByUID = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Image_Manager, (uint)uid, (uint)type);
			return (int)columnIntValueByUID;
		}

		public static float GetFloatColumn(int uid, FieldImageManager.FIELD type)
		{
			float columnFloatValueByUID = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Image_Manager, (uint)uid, (uint)type);
			return columnFloatValueByUID;
		}

		public static string GetStringColumn(int uid, FieldImageManager.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass columnStrValueByUID = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Image_Manager, (uint)uid, (uint)type);
			if (localKey)
			{
				return Localization.Get(columnStrValueByUID.m_string);
			}
			return columnStrValueByUID.m_string;
		}

		/// <summary>
		/// A row matches only when column 0 equals sceneType and column 1 equals displayType. The
		/// first such row's UID is returned, otherwise 0.
		/// </summary>
		public static int GetUniqueID(TypeSCENE.SCENE sceneType, TypeSTOREMOVE.STORE_MOVE displayType)
		{
			uint recordCount = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Image_Manager);
			int result = 0;
			for (uint row = 0u; row < recordCount; row += 1u)
			{
				TypeSCENE.SCENE scene = (TypeSCENE.SCENE)TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Image_Manager, row, 0u);
				TypeSTOREMOVE.STORE_MOVE store_MOVE = (TypeSTOREMOVE.STORE_MOVE)TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Image_Manager, row, 1u);
				if (sceneType == scene && displayType == store_MOVE)
				{
					result = (int)TDB.GetRecordUIDByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Image_Manager, row);
					return result;
				}
			}
			return 0;
		}

		/// <summary>
		/// Counts the UIDs from 1 through the record count whose language column equals
		/// ClientGlobalDefine.currentLanguage. This count is the array length that GetBannerList
		/// needs.
		/// </summary>
		public static int GetBannerCount()
		{
			int count = 0;
			int language = (int)ClientGlobalDefine.currentLanguage;
			int uid = 1;
			// The record count is fetched again from TDB on every loop pass rather than cached.
			while (uid <= TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Image_Manager))
			{
				if (ClientTableDataBaseDefine.ImageManager.GetintColumn(uid, FieldImageManager.FIELD.language) == language)
				{
					count++;
				}
				uid++;
			}
			return count;
		}

		/// <summary>
		/// Fills MyBannerList from index 0 with every record in the current language, in UID order.
		/// The array needs at least GetBannerCount() elements, or indexing past its end throws
		/// IndexOutOfRangeException. Slots past the last filled one are left as they were. Unlike
		/// GetBannerTypeList, Picture is not assigned here.
		/// </summary>
		public static int GetBannerList(ref StorePreloadManager.BannerType[] MyBannerList)
		{
			int result = 0;
			int filled = 0;
			int language = (int)ClientGlobalDefine.currentLanguage;
			uint recordCount = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Image_Manager);
			for (int i = 1; i <= (int)recordCount; i++)
			{
				if (ClientTableDataBaseDefine.ImageManager.GetintColumn(i, FieldImageManager.FIELD.language) == language)
				{
					// filled moves ahead only on a match, so the array is packed with no gaps even
					// when the matching UIDs are spread out.
					MyBannerList[filled].UID = i;
					MyBannerList[filled].Scene = (TypeSCENE.SCENE)ClientTableDataBaseDefine.ImageManager.GetintColumn(i, FieldImageManager.FIELD.scene);
					MyBannerList[filled].URL = ClientTableDataBaseDefine.ImageManager.GetStringColumn(i, FieldImageManager.FIELD.url, false);
					MyBannerList[filled].MD5 = ClientTableDataBaseDefine.ImageManager.GetStringColumn(i, FieldImageManager.FIELD.md5, false);
					MyBannerList[filled].DisplayType = (TypeSTOREMOVE.STORE_MOVE)ClientTableDataBaseDefine.ImageManager.GetintColumn(i, FieldImageManager.FIELD.displayType);
					filled++;
				}
			}
			return result;
		}

		/// <summary>
		/// Counts UIDs whose scene column equals sceneType and whose language column equals the
		/// current language. This is the size GetBannerTypeList needs for the same scene.
		/// </summary>
		public static int GetBannerTypeCount(TypeSCENE.SCENE sceneType)
		{
			int count = 0;
			int language = (int)ClientGlobalDefine.currentLanguage;
			uint recordCount = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Image_Manager);
			for (int i = 1; i <= (int)recordCount; i++)
			{
				if (ClientTableDataBaseDefine.ImageManager.GetintColumn(i, FieldImageManager.FIELD.scene) == (int)sceneType && ClientTableDataBaseDefine.ImageManager.GetintColumn(i, FieldImageManager.FIELD.language) == language)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Like GetBannerList, but a record must match both the current language and MyScene.
		/// Returns how many slots were written. The array must have at least
		/// GetBannerTypeCount(MyScene) elements.
		/// </summary>
		public static int GetBannerTypeList(ref StorePreloadManager.BannerType[] MyBannerList, TypeSCENE.SCENE MyScene)
		{
			int count = 0;
			int language = (int)ClientGlobalDefine.currentLanguage;
			int uid = 1;
			while (uid <= TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Image_Manager))
			{
				if (ClientTableDataBaseDefine.ImageManager.GetintColumn(uid, FieldImageManager.FIELD.language) == language && ClientTableDataBaseDefine.ImageManager.GetintColumn(uid, FieldImageManager.FIELD.scene) == (int)MyScene)
				{
					MyBannerList[count].UID = uid;
					MyBannerList[count].Scene = (TypeSCENE.SCENE)ClientTableDataBaseDefine.ImageManager.GetintColumn(uid, FieldImageManager.FIELD.scene);
					MyBannerList[count].URL = ClientTableDataBaseDefine.ImageManager.GetStringColumn(uid, FieldImageManager.FIELD.url, false);
					MyBannerList[count].MD5 = ClientTableDataBaseDefine.ImageManager.GetStringColumn(uid, FieldImageManager.FIELD.md5, false);
					MyBannerList[count].DisplayType = (TypeSTOREMOVE.STORE_MOVE)ClientTableDataBaseDefine.ImageManager.GetintColumn(uid, FieldImageManager.FIELD.displayType);
					// The picture is taken per UID from the StorePreloadManager singleton, so it
					// reflects whatever that manager holds for the UID at call time.
					MyBannerList[count].Picture = ISingletonDontDestroy<StorePreloadManager>.Instance.GetBannerPicture(uid);
					count++;
				}
				uid++;
			}
			return count;
		}
	}

	public class Hero_Dialogue
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Hero;

		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_HERO_DIALOGUE;

		/// <summary>
		/// Zero and negative UIDs fail before any lookup. Otherwise a dialogue record exists when
		/// TDB reports columns for it in Hero_HERO_DIALOGUE.
		/// </summary>
		public static bool Check(int uid)
		{
			if (uid <= 0)
			{
				return false;
			}
			int columnCount = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_HERO_DIALOGUE, (uint)uid);
			return columnCount > 0;
		}

		public static int GetintColumn(int uid, FieldHERODIALOGUE.FIELD type)
		{
			uint columnIntValueByUID = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_HERO_DIALOGUE, (uint)uid, (uint)type);
			return (int)columnIntValueByUID;
		}

		public static float GetFloatColumn(int uid, FieldHERODIALOGUE.FIELD type)
		{
			float columnFloatValueByUID = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_HERO_DIALOGUE, (uint)uid, (uint)type);
			return columnFloatValueByUID;
		}

		/// <summary>
		/// With localKey set, the dialogue string is passed to Localization.Get as a key. Otherwise
		/// it is returned as stored.
		/// </summary>
		public static string GetStringColumn(int uid, FieldHERODIALOGUE.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass columnStrValueByUID = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_HERO_DIALOGUE, (uint)uid, (uint)type);
			if (localKey)
			{
				return Localization.Get(columnStrValueByUID.m_string);
			}
			return columnStrValueByUID.m_string;
		}
	}

	public partial class Inven_Slot_Expansion
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Item;

		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Inven_Slot_Expansion;

		/// <summary>
		/// A positive ID with at least one column in Item_Inven_Slot_Expansion counts as a defined
		/// expansion record.
		/// </summary>
		public static bool Check(int _ID)
		{
			if (_ID <= 0)
			{
				return false;
			}
			int columnCount = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Inven_Slot_Expansion, (uint)_ID);
			return columnCount > 0;
		}

		public static int GetintColumn(int uid, FieldInvenSlotExpansion.FIELD type)
		{
			uint columnIntValueByUID = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Inven_Slot_Expansion, (uint)uid, (uint)type);
			return (int)columnIntValueByUID;
		}

		public static float GetFloatColumn(int uid, FieldInvenSlotExpansion.FIELD type)
		{
			float columnFloatValueByUID = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Inven_Slot_Expansion, (uint)uid, (uint)type);
			return columnFloatValueByUID;
		}

		public static string GetStringColumn(int uid, FieldInvenSlotExpansion.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass columnStrValueByUID = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Inven_Slot_Expansion, (uint)uid, (uint)type);
			if (localKey)
			{
				return Localization.Get(columnStrValueByUID.m_string);
			}
			return columnStrValueByUID.m_string;
		}

		/// <summary>
		/// Gives the row count of Item_Inven_Slot_Expansion, the exclusive upper bound for the
		/// ByArrayIndex readers below.
		/// </summary>
		public static uint GetRecordCount()
		{
			return TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Inven_Slot_Expansion);
		}

		/// <summary>
		/// The row position is cast to uint, so a negative arrayIndex turns into a very large
		/// index.
		/// </summary>
		public static uint GetIntColumnByArrayIndex(int arrayIndex, FieldInvenSlotExpansion.FIELD type)
		{
			return TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Inven_Slot_Expansion, (uint)arrayIndex, (uint)type);
		}

		/// <summary>
		/// Reads a string by row position. As with the UID reader, localKey chooses between the
		/// translated text and the raw stored string.
		/// </summary>
		public static string GetStringColumnByArrayIndex(int arrayIndex, FieldInvenSlotExpansion.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass columnStrValueByArrayIndex = TDB.GetColumnStrValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Inven_Slot_Expansion, (uint)arrayIndex, (uint)type);
			if (localKey)
			{
				return Localization.Get(columnStrValueByArrayIndex.m_string);
			}
			return columnStrValueByArrayIndex.m_string;
		}
	}
}
