/*
 * Checks that the real packed table archive loads through TDB's private download callback and that
 * the static lookups return the values in the tab-separated table sources. Path helpers find the
 * data folder, read the bundle bytes and pull single cells or row counts from the sources. Load
 * wraps a table zip into an in-memory bundle, sets the private completion callback by reflection
 * and invokes DownloadCompleted, then returns the reported result. Zip builds a fresh archive or
 * edits a copy of an existing one, so a test can remove an entry before loading.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The table load as the game runs it: TDB.DownloadCompleted over the "tdb" asset of the bundle
// tdb/tdb.abd (data/AssetBundle, packed by data/pack-tdb.sh from data/tdb), then the static
// lookups the pages use. Expected values are read from the table sources in data/tdb.
[Collection("Engine")]
public class TdbLoadTests
{
	static string DataDir()
	{
		// Walks up from the test binary folder toward the root; Parent becomes null past the root,
		// which ends the loop and reaches the throw.
		for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
		{
			string data = Path.Combine(d.FullName, "data");
			// Both subfolders must exist, so an unrelated folder named data higher up is skipped.
			if (Directory.Exists(Path.Combine(data, "tdb")) && Directory.Exists(Path.Combine(data, "AssetBundle")))
				return data;
		}
		throw new DirectoryNotFoundException("data/tdb not found above " + AppDomain.CurrentDomain.BaseDirectory);
	}

	static byte[] PackedTdb()
	{
		// The real bundle is reopened on each call; a missing "tdb" asset fails the test at the
		// NotNull check.
		AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(DataDir(), "AssetBundle", "tdb", "tdb.abd"));
		TextAsset asset = (TextAsset)bundle.LoadAsset("tdb", typeof(TextAsset));
		Assert.NotNull(asset);
		return asset.bytes;
	}

	// The cell of a table source: the row with that UID, the column with that header name.
	static string Cell(string table, uint uid, string column)
	{
		// Blank lines and lines starting with '#' are dropped, so the first line left is the
		// header; a header "UID\tNAME" makes Cell(t, 5, "NAME") return the second field of the row
		// whose first field is "5".
		string[] lines = File.ReadAllLines(Path.Combine(DataDir(), "tdb", table + ".txt")).Where(l => l.Length > 0 && l[0] != '#').ToArray();
		int col = Array.IndexOf(lines[0].Split('\t'), column);
		// First throws if no row has that UID, and an unknown column gives -1 from IndexOf, which
		// throws when used as an index.
		return lines.Skip(1).Select(l => l.Split('\t')).First(c => c[0] == uid.ToString())[col];
	}

	static int RowCount(string table)
	{
		// Subtracts the header, so a header and three data rows count as 3.
		return File.ReadAllLines(Path.Combine(DataDir(), "tdb", table + ".txt")).Count(l => l.Length > 0 && l[0] != '#') - 1;
	}

	// Runs TDB.DownloadCompleted over the given tdb zip, as the bundle load hands it over, and
	// returns what the load reported to its callback.
	static bool Load(byte[] tdbZip, out TDB tdb)
	{
		// The given zip is stored as the entry tdb.bytes of a new archive, and the "tdb" asset is
		// read from that as a bundle.
		TextAsset asset = (TextAsset)AssetBundle.LoadFromMemory(Zip(z => z.AddEntry("tdb.bytes", tdbZip))).LoadAsset("tdb", typeof(TextAsset));
		tdb = new GameObject("TDB").AddComponent<TDB>();
		// Nullable, so a load that never calls back fails the assert below instead of reading as
		// false.
		bool? reported = null;
		// The callback must be set before DownloadCompleted runs, since that is where the result
		// is reported.
		typeof(TDB).GetField("tdbLoadCompleteFunc", BindingFlags.NonPublic | BindingFlags.Instance)
			.SetValue(tdb, new TDB.TDBLoadCompleteFunc(result => reported = result));
		typeof(TDB).GetMethod("DownloadCompleted", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(tdb, new object[] { asset, "tdb/tdb.abd" });
		Assert.True(reported.HasValue, "the load did not report");
		return reported.Value;
	}

	static byte[] Zip(Action<Ionic.Zip.ZipFile> fill, byte[] from = null)
	{
		// With from null a new archive is made; otherwise a copy is read from the bytes, so the
		// caller's array is left as it was.
		using (Ionic.Zip.ZipFile zip = from == null ? new Ionic.Zip.ZipFile() : Ionic.Zip.ZipFile.Read(new MemoryStream(from)))
		using (MemoryStream ms = new MemoryStream())
		{
			fill(zip);
			zip.Save(ms);
			return ms.ToArray();
		}
	}

	[Fact]
	public void PackedTablesLoadAndEachLookupReturnsTheRowValue()
	{
		TDB tdb;
		Assert.True(Load(PackedTdb(), out tdb));
		Assert.True(tdb.IsLoaded());
		Assert.False(tdb.IsFailed());
		Assert.Equal(1, ClientGlobalDefine.tdbVersion);

		// int, by UID and by array index
		uint level5 = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp, 5, (uint)FieldAccountExp.FIELD.NEEDEXP);
		Assert.Equal(uint.Parse(Cell("Account/Account_Exp", 5, "NEEDEXP")), level5);
		// Array index 0 is compared with the UID 1 row, which holds only while UID 1 is the first
		// record.
		uint firstLevel = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp, 0, (uint)FieldAccountExp.FIELD.ACCOUNT_EXP_LEVEL);
		Assert.Equal(uint.Parse(Cell("Account/Account_Exp", 1, "ACCOUNT_EXP_LEVEL")), firstLevel);

		// float
		float hp = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Monster_Stat, 3, (uint)FieldMonsterStat.FIELD.HIT_POINT);
		Assert.Equal(float.Parse(Cell("Monster/Monster_Stat", 3, "HIT_POINT"), System.Globalization.CultureInfo.InvariantCulture), hp);

		// string, through the accessor the pages call
		Assert.Equal(Cell("Hero/Hero", 101, "IMAGE_SPRITE"), ClientTableDataBaseDefine.Hero.GetStringColumn(101, FieldHero.FIELD.IMAGE_SPRITE));
		Assert.Equal(Cell("Account/Atlas_Manager", (uint)TypeATLAS.ATLAS.MAIN, "ABNAME"),
			TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Atlas_Manager, (uint)TypeATLAS.ATLAS.MAIN, (uint)FieldAtlasManager.FIELD.ABNAME).m_string);

		// record count and UID by array index
		Assert.Equal((uint)RowCount("Stage/Stage_Info"), TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Stage, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Stage_Stage_Info));
		Assert.Equal(101u, TDB.GetRecordUIDByArrayIndex(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero, 0));
		Assert.Equal(10101u, TDB.GetRecordUIDByArrayIndex(ClientTDBDefine.ClientTDBPath.Stage, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Stage_Stage_Info, 0));

		// what login runs once the tables are in
		ClientTableDataBaseDefine.AccountExp.CreateData();
		Assert.Equal(int.Parse(Cell("Account/Account_Exp", 10, "ACCOUNT_EXP_MAX_UNLIMITED")), ClientTableDataBaseDefine.AccountExp.GetintStackMandolin(10));
		Assert.True(StageManager.IsAdventureStage(10101));
	}

	[Fact]
	public void AMissingTableFileMakesTheLoadFail()
	{
		// Drops one table entry from a copy of the packed archive to show that a single missing
		// table fails the whole load.
		byte[] withoutHeroExp = Zip(z => z.RemoveEntry("Hero/Hero_Exp.bytes"), PackedTdb());

		TDB tdb;
		Assert.False(Load(withoutHeroExp, out tdb));
		Assert.True(tdb.IsFailed());
		Assert.False(tdb.IsLoaded());
	}

	[Fact]
	public void AnAbsentUidGivesAnEmptyStringAndZero()
	{
		TDB tdb;
		Assert.True(Load(PackedTdb(), out tdb));

		// UID 9999 is absent; the lookup still returns an object, holding an empty string, while
		// the int and count lookups return 0.
		TDBLoader.StringClass name = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero, 9999, (uint)FieldHero.FIELD.NAME);
		Assert.NotNull(name);
		Assert.Equal(string.Empty, name.m_string);
		Assert.Equal(0u, TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero, 9999, (uint)FieldHero.FIELD.TYPE));
		Assert.Equal(0u, TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero, 9999));
		Assert.False(ClientTableDataBaseDefine.Hero.Check(9999));
	}
}
