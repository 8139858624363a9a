using System;
using System.Globalization;

namespace TDBLoader
{
	/// <summary>
	/// A string cell. Lookups that fail hand back an empty one, never null.
	/// </summary>
	public class StringClass
	{
		public string m_string;

		public StringClass()
		{
			m_string = string.Empty;
		}

		public StringClass(string value)
		{
			m_string = value ?? string.Empty;
		}

		public override string ToString()
		{
			return m_string;
		}
	}

	/// <summary>
	/// One cell read without a fixed type: a successful lookup fills StringValue with the cell text
	/// and sets bString.
	/// </summary>
	public class RECORD_DATA
	{
		public StringClass StringValue = new StringClass();
		public bool bString;
	}

	/// <summary>
	/// Where a table comes from: the file name registered for a table index of one TDB type.
	/// </summary>
	public class TdbFileTypeInfo
	{
		public string strFileName;
		public uint dwTableIndex;

		public TdbFileTypeInfo(string fileName, uint tableIndex)
		{
			strFileName = fileName;
			dwTableIndex = tableIndex;
		}
	}

	/// <summary>
	/// One row of a table: its unique id and its cells in column order. Cells are kept as text and
	/// converted when read, so a column is an int, a float or a string by the getter that reads it.
	/// </summary>
	public class TDBRecordData
	{
		public readonly uint dwUID;
		readonly string[] m_columns;

		public TDBRecordData(uint uid, string[] columns)
		{
			dwUID = uid;
			m_columns = columns;
		}

		public uint ColumnCount
		{
			get { return (uint)m_columns.Length; }
		}

		/// <summary>
		/// Integer cells may be negative; they come back as the two's complement uint, so a cast to
		/// int restores the sign. An empty cell reads 0.
		/// </summary>
		public byte GetValue(ref uint value, uint column)
		{
			if (column >= m_columns.Length)
				return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.FIELD_INDEX_OVER;
			string text = m_columns[column];
			if (text.Length == 0)
			{
				value = 0;
				return TDBManager.ASSERT_OP_SUCCESS;
			}
			long number;
			if (!long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.TDB_DATA_TYPE_ERROR;
			value = unchecked((uint)number);
			return TDBManager.ASSERT_OP_SUCCESS;
		}

		public byte GetValue(ref float value, uint column)
		{
			if (column >= m_columns.Length)
				return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.FIELD_INDEX_OVER;
			string text = m_columns[column];
			if (text.Length == 0)
			{
				value = 0f;
				return TDBManager.ASSERT_OP_SUCCESS;
			}
			float number;
			if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.TDB_DATA_TYPE_ERROR;
			value = number;
			return TDBManager.ASSERT_OP_SUCCESS;
		}

		public byte GetValue(ref RECORD_DATA value, uint column)
		{
			if (value == null)
				value = new RECORD_DATA();
			if (column >= m_columns.Length)
				return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.FIELD_INDEX_OVER;
			value.StringValue = new StringClass(m_columns[column]);
			value.bString = true;
			return TDBManager.ASSERT_OP_SUCCESS;
		}
	}
}
