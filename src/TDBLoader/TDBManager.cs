using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace TDBLoader
{
	/// <summary>
	/// Loads the design tables. Each TDB type (a ClientTDBPath value) has a list of registered
	/// files, one per table index; LoadTdbFile parses one file into the table manager.
	///
	/// Table file format: UTF-8 text, one line per row, cells separated by tabs. Lines starting
	/// with '#' and empty lines are skipped. The first other line is the header: "UID" and then the
	/// column names, in the order of the table's FieldXxx.FIELD enum (column 0 first). Every
	/// following line is a row: its UID (unsigned, unique in the table) and then one cell per
	/// column. A cell holds text, an integer or a decimal with '.'; an empty cell reads as 0 or "".
	/// </summary>
	public class TDBManager
	{
		public const byte ASSERT_OP_SUCCESS = (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.TDB_OK;

		readonly Dictionary<uint, List<TdbFileTypeInfo>> m_fileNames = new Dictionary<uint, List<TdbFileTypeInfo>>();
		readonly TDBTableManager m_tableManager = new TDBTableManager();

		public TDBTableManager GetTDBTableManager()
		{
			return m_tableManager;
		}

		/// <summary>
		/// Registers the file of one table. Registering the same table again replaces its file name,
		/// so repeated loads keep one entry per table.
		/// </summary>
		public byte AddFileNameByType(uint tdbType, ref string fileName, uint tableIndex)
		{
			if (string.IsNullOrEmpty(fileName))
				return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.TDB_FILE_NAME_NULL;
			List<TdbFileTypeInfo> list;
			if (!m_fileNames.TryGetValue(tdbType, out list))
			{
				list = new List<TdbFileTypeInfo>();
				m_fileNames.Add(tdbType, list);
			}
			TdbFileTypeInfo info = list.Find(x => x.dwTableIndex == tableIndex);
			if (info != null)
				info.strFileName = fileName;
			else
				list.Add(new TdbFileTypeInfo(fileName, tableIndex));
			return ASSERT_OP_SUCCESS;
		}

		public List<TdbFileTypeInfo> GetFileNameByType(uint tdbType)
		{
			List<TdbFileTypeInfo> list;
			if (!m_fileNames.TryGetValue(tdbType, out list))
				return new List<TdbFileTypeInfo>();
			return list;
		}

		/// <summary>
		/// Reads one table file from the stream's position to its end.
		/// </summary>
		public byte LoadTdbFile(uint tdbType, Stream stream, uint tableIndex)
		{
			if (stream == null)
				return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.FILE_LOAD_FAIL;

			string text;
			using (StreamReader reader = new StreamReader(stream, new UTF8Encoding(false), true, 4096, true))
			{
				text = reader.ReadToEnd();
			}

			List<TDBRecordData> records = new List<TDBRecordData>();
			int columnCount = -1;
			foreach (string rawLine in text.Split('\n'))
			{
				string line = rawLine.TrimEnd('\r');
				if (line.Length == 0 || line[0] == '#')
					continue;

				string[] cells = line.Split('\t');
				if (columnCount < 0)
				{
					columnCount = cells.Length - 1;
					continue;
				}
				if (cells.Length - 1 != columnCount)
					return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.FILE_LOAD_FAIL;

				uint uid;
				if (!uint.TryParse(cells[0], NumberStyles.None, CultureInfo.InvariantCulture, out uid))
					return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.FILE_LOAD_FAIL;

				string[] columns = new string[columnCount];
				Array.Copy(cells, 1, columns, 0, columnCount);
				records.Add(new TDBRecordData(uid, columns));
			}
			if (columnCount < 0)
				return (byte)TDBSystemFlag.TDB_SYSTEM_FLAG.FILE_LOAD_FAIL;

			return m_tableManager.SetTable(tdbType, tableIndex, records);
		}

		public static string GetAssertString(byte code)
		{
			return ((TDBSystemFlag.TDB_SYSTEM_FLAG)code).ToString();
		}

		public static bool CheckStringType(ref RECORD_DATA data)
		{
			return data != null && data.bString;
		}
	}
}
