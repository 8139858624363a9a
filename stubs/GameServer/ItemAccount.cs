// Stand-in game server: what the item, store, gacha and laboratory requests (ItemHandlers) keep in
// the account and read from the table data: the tables under data/tdb loaded by the game's own
// TDBLoader (one file per table, the columns the FieldXxx enums name), what each store product
// gives (data/GameServer/store.txt), and the laboratory's research per slot.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TDBLoader;

namespace GameServer
{
	/// <summary>
	/// The design tables as the client reads them: data/tdb/&lt;Type&gt;/&lt;Table&gt;.txt for each
	/// DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG (Item_Equipment is Item/Equipment.txt), loaded on first
	/// use. A missing row or cell reads 0.
	/// </summary>
	public static class TableData
	{
		static readonly object gate = new object();
		static string dataDir;
		static TDBManager tdb = new TDBManager();
		static readonly HashSet<DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG> loaded = new HashSet<DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG>();
		static List<StoreProduct> products;

		/// <summary>The data folder (the one holding tdb/ and GameServer/); set by StandInServer.</summary>
		public static string DataDir
		{
			get { lock (gate) return dataDir ?? (dataDir = StandInServer.FindData(null)); }
			set
			{
				lock (gate)
				{
					dataDir = value;
					tdb = new TDBManager();
					loaded.Clear();
					products = null;
				}
			}
		}

		static uint TypeOf(DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table)
		{
			string name = table.ToString();
			return (uint)(ClientTDBDefine.ClientTDBPath)Enum.Parse(typeof(ClientTDBDefine.ClientTDBPath), name.Substring(0, name.IndexOf('_')));
		}

		/// <summary>The loaded tables, with this one loaded; called under the gate.</summary>
		static TDBTableManager Tables(DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table)
		{
			if (loaded.Add(table))
			{
				string name = table.ToString();
				int cut = name.IndexOf('_');
				string path = Path.Combine(DataDir, "tdb", name.Substring(0, cut), name.Substring(cut + 1) + ".txt");
				if (File.Exists(path))
					using (FileStream stream = File.OpenRead(path))
						if (tdb.LoadTdbFile(TypeOf(table), stream, (uint)table) != TDBManager.ASSERT_OP_SUCCESS)
							Wire.Log("!! table " + path + " does not load");
			}
			return tdb.GetTDBTableManager();
		}

		public static bool Has(DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table, int uid)
		{
			uint count = 0;
			lock (gate)
				return uid > 0 && Tables(table).GetColumnCountByUnique(ref count, TypeOf(table), (uint)table, (uint)uid) == TDBManager.ASSERT_OP_SUCCESS;
		}

		public static int Int(DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table, int uid, Enum column)
		{
			return Int(table, uid, Convert.ToInt32(column));
		}

		/// <summary>A column by its number (column 0 follows the UID), for columns no FieldXxx member names.</summary>
		public static int Int(DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table, int uid, int column)
		{
			uint value = 0;
			lock (gate)
				if (uid <= 0 || Tables(table).GetColumnValueByUnique(ref value, TypeOf(table), (uint)table, (uint)uid, (uint)column) != TDBManager.ASSERT_OP_SUCCESS)
					return 0;
			return unchecked((int)value);
		}

		/// <summary>The row UIDs in file order.</summary>
		public static List<int> Uids(DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table)
		{
			List<int> uids = new List<int>();
			lock (gate)
			{
				TDBTableManager tables = Tables(table);
				uint count = 0;
				if (tables.GetRecordCount(ref count, TypeOf(table), (uint)table) != TDBManager.ASSERT_OP_SUCCESS)
					return uids;
				for (uint i = 0; i < count; ++i)
				{
					uint uid = 0;
					if (tables.GetRecordUniqueByIndex(ref uid, TypeOf(table), (uint)table, i) == TDBManager.ASSERT_OP_SUCCESS)
						uids.Add((int)uid);
				}
			}
			return uids;
		}

		/// <summary>What a store row gives; the client's Store table names the price, not the goods.</summary>
		public static List<StoreProduct> Products(int storeUid)
		{
			string path = Path.Combine(DataDir, "GameServer", "store.txt");
			lock (gate)
			{
				if (products == null)
					products = File.Exists(path) ? StoreProduct.Load(path) : new List<StoreProduct>();
				return products.Where(p => p.StoreUid == storeUid).ToList();
			}
		}
	}

	/// <summary>One line of data/GameServer/store.txt: STORE_UID REWARD_TYPE ID COUNT.</summary>
	public class StoreProduct
	{
		public int StoreUid;
		public TypeREWARDTYPE.REWARD_TYPE Type;
		public int Id;
		public int Count;

		/// <summary>One product a line, '#' starts a comment; REWARD_TYPE is a TypeREWARDTYPE name or number.</summary>
		public static List<StoreProduct> Load(string path)
		{
			List<StoreProduct> list = new List<StoreProduct>();
			int lineNo = 0;
			foreach (string raw in File.ReadAllLines(path))
			{
				++lineNo;
				string line = raw;
				int hash = line.IndexOf('#');
				if (hash >= 0)
					line = line.Substring(0, hash);
				string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
					continue;
				try
				{
					int type;
					if (!int.TryParse(words[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out type))
						type = (int)(TypeREWARDTYPE.REWARD_TYPE)Enum.Parse(typeof(TypeREWARDTYPE.REWARD_TYPE), words[1], true);
					list.Add(new StoreProduct
					{
						StoreUid = int.Parse(words[0], CultureInfo.InvariantCulture),
						Type = (TypeREWARDTYPE.REWARD_TYPE)type,
						Id = int.Parse(words[2], CultureInfo.InvariantCulture),
						Count = int.Parse(words[3], CultureInfo.InvariantCulture),
					});
				}
				catch (Exception e)
				{
					throw new FormatException(path + ":" + lineNo + ": " + e.Message, e);
				}
			}
			return list;
		}
	}

	public partial class ServerAccount
	{
		// The research per laboratory slot. Made on first use, so each account (a MemberwiseClone of
		// the starting one) gets its own arrays.
		uint[] labResearch;
		ushort[] labHero;
		DateTime[] labEnd;

		public uint[] LabResearch { get { return labResearch ?? (labResearch = new uint[LabSlots.Length]); } }
		public ushort[] LabHero { get { return labHero ?? (labHero = new ushort[LabSlots.Length]); } }
		/// <summary>Local wall-clock end of each slot's research, as the client reads the record's time.</summary>
		public DateTime[] LabEnd { get { return labEnd ?? (labEnd = new DateTime[LabSlots.Length]); } }

		/// <summary>A slot as the laboratory's replies carry it (the game's own record type).</summary>
		public LoadAdventureLaboratoryInfo LabSlotRecord(int slot)
		{
			LoadAdventureLaboratoryInfo record = new LoadAdventureLaboratoryInfo();
			record.m_wSlotNumber = (ushort)slot;
			record.m_bySlotState = LabSlots[slot];
			record.m_wHeroID = LabHero[slot];
			record.m_dwSkillUID = LabResearch[slot];
			DateTime end = LabEnd[slot];
			if (end != default(DateTime))
			{
				record.m_trLaboratorEndTime.year = (short)end.Year;
				record.m_trLaboratorEndTime.month = (short)end.Month;
				record.m_trLaboratorEndTime.day = (short)end.Day;
				record.m_trLaboratorEndTime.hour = (short)end.Hour;
				record.m_trLaboratorEndTime.minute = (short)end.Minute;
				record.m_trLaboratorEndTime.second = (short)end.Second;
			}
			return record;
		}

		public bool KnowsRecipe(uint recipe)
		{
			return recipe / 32 < Recipes.Length && (Recipes[recipe / 32] >> (int)(recipe % 32) & 1) != 0;
		}

		public void LearnRecipe(uint recipe)
		{
			if (recipe / 32 < Recipes.Length)
				Recipes[recipe / 32] |= 1u << (int)(recipe % 32);
		}

		public OwnedItem FindItem(long key)
		{
			return Items.FirstOrDefault(i => i.Key == key);
		}

		/// <summary>The hero wearing the item, or null.</summary>
		public OwnedHero Wearer(long itemKey)
		{
			return Heroes.FirstOrDefault(h => h.WeaponKey == itemKey || h.EquipKeys.Contains(itemKey));
		}

		/// <summary>A new item of the Equipment table, at the start level.</summary>
		public OwnedItem NewItem(int tableId)
		{
			OwnedItem item = new OwnedItem { Key = NewKey(), TableId = (ushort)tableId };
			Items.Add(item);
			return item;
		}

		/// <summary>
		/// A new hero of the Hero table: its gacha grade as stars, its maximum stars, level 1, and its
		/// skills as the starting account lists them (HERO_PASSIVE01, HERO_ACTIVE02, HERO_PASSIVE02,
		/// HERO_PASSIVE03).
		/// </summary>
		public OwnedHero NewHero(int tableId)
		{
			DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG hero = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero;
			OwnedHero h = new OwnedHero
			{
				Key = NewKey(),
				TableId = (short)tableId,
				Star = (byte)Math.Max(1, TableData.Int(hero, tableId, FieldHero.FIELD.GACHA_GRADE)),
				MaxStar = (byte)Math.Max(1, TableData.Int(hero, tableId, FieldHero.FIELD.HERO_MaxStarRank)),
				Level = 1,
				Skills = new[] { FieldHero.FIELD.HERO_PASSIVE01, FieldHero.FIELD.HERO_ACTIVE02, FieldHero.FIELD.HERO_PASSIVE02, FieldHero.FIELD.HERO_PASSIVE03 }
					.Select(f => (ushort)TableData.Int(hero, tableId, f)).ToArray(),
			};
			Heroes.Add(h);
			return h;
		}
	}
}
