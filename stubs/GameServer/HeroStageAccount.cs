// Stand-in game server: the account state of the heroes, decks, stages, daily dungeon, bard scenario
// and adventurer quests (a part of ServerAccount), the design tables it reads them from
// (data/tdb/<Path>/<Table>.txt, the same files the client's TDB bundle packs) and the state of a
// battle in progress (StageBattle).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GameServer
{
	public partial class ServerAccount
	{
		/// <summary>The deck kinds of EN_SERVER_COMMON.__DECK__ the client reads (DECK_INFO: decks 0 to 4).</summary>
		public const int DeckCount = 5;

		long[][] decks;
		SortedDictionary<short, byte> bardClears;
		HashSet<uint> questsStarted, questsDone;

		/// <summary>The battle the account is playing, or null.</summary>
		public StageBattle Battle;

		/// <summary>
		/// The hero keys of one deck, one per slot (0 = empty): 5 slots for the arena deck, 4 for
		/// the others. A new account's stage decks hold its heroes in order, the leader first; its
		/// arena deck is empty (the arena's draft fills it), and so is its tutorial deck (the battle
		/// tutorial puts its own heroes in it).
		/// </summary>
		public long[] Deck(int type)
		{
			if (decks == null)
			{
				decks = new long[DeckCount][];
				List<long> keys = Heroes.OrderBy(h => h.Leader ? 0 : 1).Select(h => h.Key).ToList();
				for (int i = 0; i < DeckCount; ++i)
				{
					bool arena = i == (int)EN_SERVER_COMMON.__DECK__.DECK_ARENA_PLAYER;
					bool empty = arena || i == (int)EN_SERVER_COMMON.__DECK__.DECK_TUTORIAL;
					decks[i] = new long[arena ? 5 : 4];
					for (int j = 0; !empty && j < decks[i].Length && j < keys.Count; ++j)
						decks[i][j] = keys[j];
				}
			}
			return type >= 0 && type < DeckCount ? decks[type] : null;
		}

		/// <summary>Cleared bard scenario stages (BARDSCENARIO_INFO UID) to their clear type.</summary>
		public SortedDictionary<short, byte> BardClears
		{
			get { return bardClears ?? (bardClears = new SortedDictionary<short, byte>()); }
		}

		public HashSet<uint> QuestsStarted
		{
			get { return questsStarted ?? (questsStarted = new HashSet<uint>()); }
		}

		public HashSet<uint> QuestsDone
		{
			get { return questsDone ?? (questsDone = new HashSet<uint>()); }
		}

		public OwnedHero Hero(long key)
		{
			return key == 0 ? null : Heroes.FirstOrDefault(h => h.Key == key);
		}

		/// <summary>Takes a hero out of the account and out of every deck.</summary>
		public void RemoveHero(OwnedHero hero)
		{
			Heroes.Remove(hero);
			for (int i = 0; i < DeckCount; ++i)
			{
				long[] deck = Deck(i);
				for (int j = 0; j < deck.Length; ++j)
					if (deck[j] == hero.Key)
						deck[j] = 0;
			}
		}

		public uint MaterialCount(short id)
		{
			uint count;
			return Materials.TryGetValue(id, out count) ? count : 0;
		}

		public void AddMaterial(short id, long delta)
		{
			long count = MaterialCount(id) + delta;
			if (count <= 0)
				Materials.Remove(id);
			else
				Materials[id] = (uint)count;
		}
	}

	/// <summary>
	/// The design tables under data/tdb, read by their header names (the names of the client's
	/// Field* enums). Each file is read once; SocialTables gives the same rows by column name.
	/// </summary>
	public static class StageTables
	{
		static readonly Dictionary<string, Table> tables = new Dictionary<string, Table>();
		static string dir;

		/// <summary>data/tdb of the data folder the server runs on.</summary>
		static string Dir
		{
			get { return dir ?? (dir = Path.Combine(TableData.DataDir, "tdb")); }
		}

		/// <summary>A table by its path under data/tdb without ".txt", e.g. "Stage/Stage_Info".</summary>
		public static Table Get(string path)
		{
			lock (tables)
			{
				Table t;
				if (!tables.TryGetValue(path, out t))
					tables.Add(path, t = new Table(Path.Combine(Dir, path + ".txt")));
				return t;
			}
		}

		public sealed class Table
		{
			readonly List<string> header = new List<string>();
			public IEnumerable<string> Header { get { return header; } }
			public readonly List<string[]> Rows = new List<string[]>();
			readonly Dictionary<int, string[]> byUid = new Dictionary<int, string[]>();

			public Table(string file)
			{
				if (!File.Exists(file))
					return;
				foreach (string line in File.ReadAllLines(file))
				{
					if (line.StartsWith("#", StringComparison.Ordinal) || line.Trim().Length == 0)
						continue;
					string[] cells = line.Split('\t');
					if (header.Count == 0)
					{
						header.AddRange(cells.Select(c => c.Trim()));
						continue;
					}
					Rows.Add(cells);
					int uid;
					if (int.TryParse(cells[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out uid) && !byUid.ContainsKey(uid))
						byUid.Add(uid, cells);
				}
			}

			public bool Has(int uid)
			{
				return byUid.ContainsKey(uid);
			}

			public string Str(string[] row, string column)
			{
				int i = header.IndexOf(column);
				return row == null || i < 0 || i >= row.Length ? "" : row[i].Trim();
			}

			public int Int(string[] row, string column)
			{
				double value;
				return double.TryParse(Str(row, column), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? (int)value : 0;
			}

			public float Float(string[] row, string column)
			{
				float value;
				return float.TryParse(Str(row, column), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
			}

			public string[] Row(int uid)
			{
				string[] row;
				return byUid.TryGetValue(uid, out row) ? row : null;
			}

			public int Int(int uid, string column)
			{
				return Int(Row(uid), column);
			}

			public string Str(int uid, string column)
			{
				return Str(Row(uid), column);
			}

			/// <summary>The first row whose two columns hold the two values.</summary>
			public string[] Find(string column1, int value1, string column2, int value2)
			{
				return Rows.FirstOrDefault(r => Int(r, column1) == value1 && Int(r, column2) == value2);
			}
		}
	}

	public enum BattleKind { Adventure, DailyDungeon, Scenario }

	/// <summary>One unit of a battle as the server sent it to the client (hero info / monster info).</summary>
	public sealed class BattleUnit
	{
		public int Id;
		public long HeroKey;			// the hero's key (the friend's uid for a friend's hero); 0 for a monster
		public ushort TableId;
		public byte Level, Team;
		public bool IsHero;
		public int Hp, MaxHp;
		public short Atk, Def, Cri, Dodge, Move, Range, Speed;
		public ushort Tile, TileBeforeMove, Direction;
		public ushort[] Skills = new ushort[4];
		/// <summary>The skill an automatic action uses: the hero's BASE_SKILL, the monster's COMMAND_SKILL_ID.</summary>
		public ushort BaseSkill;
		/// <summary>
		/// A boss (Monster COMMON_TYPE BOSS) stands on four tiles, as the client's BossController puts it on the map
		/// (Map01_Nav, StageBattle.MapRow tiles a row): its tile, the one above it (-z), that one's right, and its right.
		/// </summary>
		public bool Boss;

		public bool Covers(ushort tile)
		{
			return tile == Tile || Boss && (tile + StageBattle.MapRow == Tile || tile + StageBattle.MapRow - 1 == Tile || tile == Tile + 1);
		}

		public bool Alive
		{
			get { return Hp > 0; }
		}
	}

	/// <summary>
	/// A battle in progress. The stand-in keeps the units it sent, their tiles and HP, and whose turn
	/// it is; it has no battle rules: units act in AGILITY order, an attack takes the attacker's
	/// attack stat off the unit on the target tile, and the monsters (or a hero in auto mode) use
	/// their basic skill on the first unit of the other side, where they stand.
	/// </summary>
	public sealed class StageBattle
	{
		public const byte HeroTeam = 0, MonsterTeam = 1;
		/// <summary>The tiles of a row of the battle map (Map01_Nav, which every battle scene's map is).</summary>
		public const int MapRow = 5;

		public BattleKind Kind;
		public ushort StageId;
		public ushort DungeonId;			// daily dungeon (Daily_Dungeon_Info UID)
		public short BardStage;				// bard scenario (BARDSCENARIO_INFO UID)
		public int DeckType;
		public long FriendUid;
		public byte FriendInBattle;
		public readonly List<BattleUnit> Units = new List<BattleUnit>();
		public BattleUnit Active;
		public bool Started, Ended;
		public bool AutoMode;
		int next;

		public IEnumerable<BattleUnit> Heroes
		{
			get { return Units.Where(u => u.IsHero); }
		}

		public IEnumerable<BattleUnit> Monsters
		{
			get { return Units.Where(u => !u.IsHero); }
		}

		public bool Won
		{
			get { return Monsters.All(u => !u.Alive); }
		}

		public bool Lost
		{
			get { return Heroes.All(u => !u.Alive); }
		}

		/// <summary>Living units in turn order (AGILITY, then id), starting with the active one.</summary>
		public List<BattleUnit> TurnTable()
		{
			List<BattleUnit> order = Order();
			int start = Active == null ? 0 : Math.Max(0, order.IndexOf(Active));
			return order.Skip(start).Concat(order.Take(start)).Where(u => u.Alive).ToList();
		}

		List<BattleUnit> Order()
		{
			return Units.OrderByDescending(u => u.Speed).ThenBy(u => u.Id).ToList();
		}

		/// <summary>The next living unit in turn order becomes the active one.</summary>
		public BattleUnit NextTurn()
		{
			List<BattleUnit> order = Order();
			for (int i = 0; i < order.Count; ++i)
			{
				BattleUnit u = order[(next + i) % order.Count];
				if (u.Alive)
				{
					next = (order.IndexOf(u) + 1) % order.Count;
					u.TileBeforeMove = u.Tile;
					return Active = u;
				}
			}
			return Active = null;
		}

		public BattleUnit Unit(int id)
		{
			return Units.FirstOrDefault(u => u.Id == id);
		}

		/// <summary>The living unit on a tile: a boss on any of its four.</summary>
		public BattleUnit OnTile(ushort tile)
		{
			return Units.FirstOrDefault(u => u.Alive && u.Covers(tile));
		}

		/// <summary>The living unit that stands at a tile (a boss at its first): a move there is refused.</summary>
		public BattleUnit StandsAt(ushort tile)
		{
			return Units.FirstOrDefault(u => u.Alive && u.Tile == tile);
		}

		/// <summary>The first living unit of the other side.</summary>
		public BattleUnit FirstFoe(BattleUnit of)
		{
			return Units.Where(u => u.Alive && u.IsHero != of.IsHero).OrderBy(u => u.Id).FirstOrDefault();
		}

		/// <summary>
		/// The units of a stage, numbered after lastId (a scenario's next battle keeps its units' ids apart from
		/// the first battle's, which the client's battle statistics still hold): the deck's heroes (and a
		/// friend's leader hero) on tiles 0, 1, ...,
		/// the monsters of the stage's MONSTER_SPAWN_ID group on tiles 20, 21, ... The map lives in
		/// the client's scene bundle, so the start tiles are plain numbers.
		/// </summary>
		public void AddUnits(ServerAccount a, FriendEntry friend, int lastId = 0)
		{
			Units.Clear();
			int id = lastId;
			foreach (long key in a.Deck(DeckType))
			{
				OwnedHero h = a.Hero(key);
				if (h != null)
					Units.Add(HeroUnit(++id, h.Key, (ushort)h.TableId, h.Level, h.Skills));
			}
			if (friend != null && friend.LeaderHero != 0 && StageTables.Get("Hero/Hero").Has(friend.LeaderHero))
			{
				Units.Add(HeroUnit(++id, friend.Uid, friend.LeaderHero, friend.LeaderLevel, null));
				FriendInBattle = 1;
			}
			for (int i = 0; i < Units.Count; ++i)
				Units[i].Tile = (ushort)i;

			StageTables.Table spawn = StageTables.Get("Monster/Monster_Spawn");
			int group = StageTables.Get("Stage/Stage_Info").Int(StageId, "MONSTER_SPAWN_ID");
			ushort tile = 20;
			foreach (string[] row in spawn.Rows.Where(r => spawn.Int(r, "SPAWN_ID") == group))
			{
				BattleUnit m = MonsterUnit(++id, (ushort)spawn.Int(row, "MONSTER_ID"), (byte)Math.Max(1, spawn.Int(row, "MONSTER_LV")));
				m.Tile = tile++;
				Units.Add(m);
			}
			Active = null;
			next = 0;
		}

		internal static BattleUnit HeroUnit(int id, long key, ushort tableId, byte level, ushort[] skills)
		{
			StageTables.Table hero = StageTables.Get("Hero/Hero");
			BattleUnit u = new BattleUnit { Id = id, HeroKey = key, TableId = tableId, Level = level, Team = HeroTeam, IsHero = true };
			SetStats(u, StageTables.Get("Hero/Hero_Stat"));
			u.BaseSkill = u.Skills[0] = (ushort)hero.Int(tableId, "BASE_SKILL");
			// the client reads slot 0 as the base skill and the others as the hero's own skills
			if (skills != null)
				Array.Copy(skills, 0, u.Skills, 1, 3);
			return u;
		}

		static BattleUnit MonsterUnit(int id, ushort tableId, byte level)
		{
			StageTables.Table monster = StageTables.Get("Monster/Monster");
			BattleUnit u = new BattleUnit { Id = id, TableId = tableId, Level = level, Team = MonsterTeam, Direction = 180 };
			SetStats(u, StageTables.Get("Monster/Monster_Stat"));
			u.BaseSkill = (ushort)monster.Int(tableId, "COMMAND_SKILL_ID");
			u.Boss = monster.Int(tableId, "COMMON_TYPE") == (int)TypeMONSTERTYPE.MONSTER_TYPE.BOSS;
			string[] skills = { "COMMAND_SKILL_ID", "COMMAND_SKILL_ID+1", "COMMAND_SKILL_ID+2", "COMMAND_SKILL_ID+3" };
			for (int i = 0; i < 4; ++i)
				u.Skills[i] = (ushort)monster.Int(tableId, skills[i]);
			return u;
		}

		/// <summary>The stat table's values at the unit's level (base + per-level * (level - 1)).</summary>
		static void SetStats(BattleUnit u, StageTables.Table stat)
		{
			string[] row = stat.Row(u.TableId);
			int lv = u.Level - 1;
			u.MaxHp = u.Hp = Math.Max(1, (int)(stat.Float(row, "HIT_POINT") + stat.Float(row, "HIT_POINT_LV") * lv));
			u.Atk = (short)(stat.Float(row, "ATTACK") + stat.Float(row, "ATTACK_LV") * lv);
			u.Def = (short)(stat.Float(row, "DEFENCE") + stat.Float(row, "DEFENCE_LV") * lv);
			u.Cri = (short)stat.Int(row, "CRITICAL_RATE");
			u.Dodge = (short)stat.Int(row, "AVOIDANCE_RATE");
			u.Move = (short)stat.Int(row, "MOVE");
			u.Range = (short)stat.Int(row, "STRIKING_RANGE");
			u.Speed = (short)stat.Int(row, "AGILITY");
		}
	}
}
