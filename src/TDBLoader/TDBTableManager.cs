/*
 * Loaded tables live in one dictionary under a 64-bit key built from TDB type and table index, and
 * SetTable (called by TDBManager.LoadTdbFile) installs a whole table at once. Each getter first
 * resolves a row, either by its position in file order (FindByIndex) or by its UID (FindByUID),
 * and then hands cell conversion to the matching TDBRecordData.GetValue overload. Any lookup on a
 * table that was never set fails with TDB_TABLE_NULL.
 */
using System;
using System.Collections.Generic;

namespace TDBLoader
{
	/// <summary>
	/// The loaded tables, keyed by TDB type and table index. Every getter returns a
	/// TDBSystemFlag.TDB_SYSTEM_FLAG code as a byte (0 = success) and leaves its output untouched
	/// when it fails.
	/// </summary>
	public class TDBTableManager
	{
		/// <summary>
		/// Rows are held twice, as the same objects: records keeps file order for position lookups,
		/// and byUID serves UID lookups.
		/// </summary>
		class Table
		{
			public readonly List<TDBRecordData> records = new List<TDBRecordData>();
			public readonly Dictionary<uint, TDBRecordData> byUID = new Dictionary<uint, TDBRecordData>();
		}

		readonly Dictionary<ulong, Table> m_tables = new Dictionary<ulong, Table>();

		/// <summary>
		/// The type fills the high 32 bits and the index the low 32, so distinct pairs never
		/// collide; type 3, index 5 gives 0x0000000300000005.
		/// </summary>
		static ulong Key(uint tdbType, uint tableIndex)
		{
			return ((ulong)tdbType << 32) | tableIndex;
		}

		/// <summary>
		/// Replaces the table with the given rows; a repeated UID rejects the whole table.
		/// </summary>
		internal byte SetTable(uint tdbType, uint tableIndex, List<TDBRecordData> records)
		{
			// The new table is built apart from m_tables, so a duplicate UID returns before the
			// swap and the table already loaded under that key stays in place.
			Table table = new Table();
			foreach (TDBRecordData record in records)
			{
				if (table.byUID.ContainsKey(record.dwUID))
					return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.DUPLICATION_UNIQUE;
				table.byUID.Add(record.dwUID, record);
				table.records.Add(record);
			}
			// Replacing instead of merging means a reload drops rows that are no longer in the
			// file.
			m_tables[Key(tdbType, tableIndex)] = table;
			return TDBManager.ASSERT_OP_SUCCESS;
		}

		byte FindByIndex(uint tdbType, uint tableIndex, uint arrayIndex, out TDBRecordData record)
		{
			record = null;
			Table table;
			if (!m_tables.TryGetValue(Key(tdbType, tableIndex), out table))
				return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.TDB_TABLE_NULL;
			// arrayIndex is the 0-based row position: with 10 rows, 9 is the last and 10 returns
			// RECORD_INDEX_OVER, so the int cast below never sees a value at or past Count.
			if (arrayIndex >= table.records.Count)
				return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.RECORD_INDEX_OVER;
			record = table.records[(int)arrayIndex];
			return TDBManager.ASSERT_OP_SUCCESS;
		}

		byte FindByUID(uint tdbType, uint tableIndex, uint uid, out TDBRecordData record)
		{
			record = null;
			Table table;
			if (!m_tables.TryGetValue(Key(tdbType, tableIndex), out table))
				return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.TDB_TABLE_NULL;
			if (!table.byUID.TryGetValue(uid, out record))
				return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.CANNOT_FIND_RECORD_UID;
			return TDBManager.ASSERT_OP_SUCCESS;
		}

		public byte GetColumnValueByIndex(ref RECORD_DATA value, uint tdbType, uint tableIndex, uint arrayIndex, uint column)
		{
			TDBRecordData record;
			byte result = FindByIndex(tdbType, tableIndex, arrayIndex, out record);
			// The cell is read only once the row is found, so a missing table or row reports its
			// own code instead of a cell error.
			return result != TDBManager.ASSERT_OP_SUCCESS ? result : record.GetValue(ref value, column);
		}

		public byte GetColumnValueByIndex(ref uint value, uint tdbType, uint tableIndex, uint arrayIndex, uint column)
		{
			TDBRecordData record;
			byte result = FindByIndex(tdbType, tableIndex, arrayIndex, out record);
			return result != TDBManager.ASSERT_OP_SUCCESS ? result : record.GetValue(ref value, column);
		}

		public byte GetColumnValueByIndex(ref float value, uint tdbType, uint tableIndex, uint arrayIndex, uint column)
		{
			TDBRecordData record;
			byte result = FindByIndex(tdbType, tableIndex, arrayIndex, out record);
			return result != TDBManager.ASSERT_OP_SUCCESS ? result : record.GetValue(ref value, column);
		}

		public byte GetColumnValueByUnique(ref RECORD_DATA value, uint tdbType, uint tableIndex, uint uid, uint column)
		{
			TDBRecordData record;
			byte result = FindByUID(tdbType, tableIndex, uid, out record);
			return result != TDBManager.ASSERT_OP_SUCCESS ? result : record.GetValue(ref value, column);
		}

		public byte GetColumnValueByUnique(ref uint value, uint tdbType, uint tableIndex, uint uid, uint column)
		{
			TDBRecordData record;
			byte result = FindByUID(tdbType, tableIndex, uid, out record);
			return result != TDBManager.ASSERT_OP_SUCCESS ? result : record.GetValue(ref value, column);
		}

		public byte GetColumnValueByUnique(ref float value, uint tdbType, uint tableIndex, uint uid, uint column)
		{
			TDBRecordData record;
			byte result = FindByUID(tdbType, tableIndex, uid, out record);
			return result != TDBManager.ASSERT_OP_SUCCESS ? result : record.GetValue(ref value, column);
		}

		public byte GetRecordUniqueByIndex(ref uint uid, uint tdbType, uint tableIndex, uint arrayIndex)
		{
			TDBRecordData record;
			byte result = FindByIndex(tdbType, tableIndex, arrayIndex, out record);
			if (result == TDBManager.ASSERT_OP_SUCCESS)
				uid = record.dwUID;
			return result;
		}

		public byte GetRecordCount(ref uint count, uint tdbType, uint tableIndex)
		{
			Table table;
			if (!m_tables.TryGetValue(Key(tdbType, tableIndex), out table))
				return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.TDB_TABLE_NULL;
			// The count covers data rows only; a file with just a header gives 0 with success.
			count = (uint)table.records.Count;
			return TDBManager.ASSERT_OP_SUCCESS;
		}

		public byte GetColumnCountByIndex(ref uint count, uint tdbType, uint tableIndex, uint arrayIndex)
		{
			TDBRecordData record;
			byte result = FindByIndex(tdbType, tableIndex, arrayIndex, out record);
			if (result == TDBManager.ASSERT_OP_SUCCESS)
				count = record.ColumnCount;
			return result;
		}

		public byte GetColumnCountByUnique(ref uint count, uint tdbType, uint tableIndex, uint uid)
		{
			TDBRecordData record;
			byte result = FindByUID(tdbType, tableIndex, uid, out record);
			if (result == TDBManager.ASSERT_OP_SUCCESS)
				count = record.ColumnCount;
			return result;
		}

		/// <summary>
		/// On failure this returns null with result set, so callers must check result before using
		/// the record.
		/// </summary>
		public TDBRecordData GetRecordDataByIndex(ref byte result, uint tdbType, uint tableIndex, uint arrayIndex)
		{
			TDBRecordData record;
			result = FindByIndex(tdbType, tableIndex, arrayIndex, out record);
			return record;
		}

		public TDBRecordData GetRecordDataByUID(ref byte result, uint tdbType, uint tableIndex, uint uid)
		{
			TDBRecordData record;
			result = FindByUID(tdbType, tableIndex, uid, out record);
			return record;
		}
	}
}
