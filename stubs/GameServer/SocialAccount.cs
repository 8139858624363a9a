// Stand-in game server: the account state of the social requests (arena season and drafts,
// achievements, attendance day, currencies with no client counter, chat channel) and the reader of
// the tab-separated tables under data/tdb that these requests take their values from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace GameServer
{
	public partial class ServerAccount
	{
		SocialState social;

		/// <summary>
		/// This account's social state. A copy of the starting account (CopyFor clones the fields)
		/// still points at the starting account's state, so it gets its own copy on first use.
		/// </summary>
		public SocialState Social
		{
			get
			{
				if (social == null)
					social = new SocialState(this);
				else if (social.Owner != this)
					social = social.CopyFor(this);
				return social;
			}
		}
	}

	/// <summary>One achievement row as the client lists it: table id, progress, reward taken.</summary>
	public class AchievementRow
	{
		public ushort Key;
		public uint Progress;
		public bool Rewarded;
	}

	/// <summary>An arena draft in progress: the opponent, its team and both sides' picks.</summary>
	public class ArenaDraft
	{
		/// <summary>First2Hero, Second3Hero, First3Hero, Second2Hero, LastChange (ArenaSelectHeroPhase order).</summary>
		public static readonly int[][] Slots = { new[] { 0, 1 }, new[] { 0, 1, 2 }, new[] { 2, 3, 4 }, new[] { 3, 4 } };

		public long OpponentUid;
		public string OpponentName;
		public int OpponentScore;
		public bool PlayerFirst;
		public byte PlayerTeam;
		/// <summary>Index into Slots; 4 is the last change, when both sides may swap.</summary>
		public int Phase;
		public long[] PlayerKeys = new long[5];
		/// <summary>The opponent's heroes by slot, as it picks them in its turns (0 before).</summary>
		public short[] OpponentHeroes = new short[5];
		public Timer End;
		/// <summary>The match's chat channel (the PvP tab), apart from the raid rooms' numbers.</summary>
		public uint Channel;

		public bool PlayersPhase
		{
			get { return Phase < 4 && (Phase % 2 == 0) == PlayerFirst; }
		}

		public long OpponentKey(int slot)
		{
			return OpponentUid * 10 + slot + 1;
		}
	}

	public class SocialState
	{
		public readonly ServerAccount Owner;

		// Arena season.
		public int ArenaScore, ArenaTopScore;
		public ushort ArenaWins, ArenaLosses;
		public int ArenaMatches;
		/// <summary>Hero table id to the number of drafts it was picked in.</summary>
		public SortedDictionary<short, int> ArenaPicks = new SortedDictionary<short, int>();
		public ArenaDraft Draft;
		/// <summary>The account last invited to a friendly battle, for the withdrawal.</summary>
		public long InvitedUid;

		/// <summary>Starting progress per achievement id (from the account file).</summary>
		public SortedDictionary<ushort, uint> MissionProgress = new SortedDictionary<ushort, uint>();
		/// <summary>The rows the client shows; built from the table on first use.</summary>
		public List<AchievementRow> Achievements;

		/// <summary>The day of the last counted attendance (UTC); MinValue before the first.</summary>
		public DateTime LastAttendance = DateTime.MinValue;
		/// <summary>Rewards the client keeps no counter for (tickets, points), by REWARD_TYPE.</summary>
		public SortedDictionary<byte, long> OtherCurrencies = new SortedDictionary<byte, long>();
		public uint ChatChannel = 1;
		/// <summary>Friends and received requests from other accounts here, not yet sent in a friend refresh.</summary>
		public List<FriendEntry> NewFriends = new List<FriendEntry>(), NewRequests = new List<FriendEntry>();
		/// <summary>Uids that other accounts here have taken off the friends, received and sent requests, not yet sent in a friend refresh.</summary>
		public List<long> GoneFriends = new List<long>(), GoneRequests = new List<long>(), GoneSentRequests = new List<long>();

		public SocialState(ServerAccount owner)
		{
			Owner = owner;
		}

		public SocialState CopyFor(ServerAccount owner)
		{
			SocialState c = new SocialState(owner)
			{
				ArenaScore = ArenaScore, ArenaTopScore = ArenaTopScore, ArenaWins = ArenaWins, ArenaLosses = ArenaLosses,
				ArenaMatches = ArenaMatches, LastAttendance = LastAttendance, ChatChannel = ChatChannel,
			};
			c.ArenaPicks = new SortedDictionary<short, int>(ArenaPicks);
			c.MissionProgress = new SortedDictionary<ushort, uint>(MissionProgress);
			c.OtherCurrencies = new SortedDictionary<byte, long>(OtherCurrencies);
			if (Achievements != null)
				c.Achievements = Achievements.Select(r => new AchievementRow { Key = r.Key, Progress = r.Progress, Rewarded = r.Rewarded }).ToList();
			return c;
		}

		/// <summary>The account file's lines: mission ID PROGRESS | arena [score= top= win= lose=].</summary>
		public void Load(string entry, Func<int, long> arg, Func<string, long, long> get)
		{
			if (entry == "mission")
			{
				MissionProgress[(ushort)arg(0)] = (uint)arg(1);
				return;
			}
			ArenaScore = (int)get("score", ArenaScore);
			ArenaTopScore = Math.Max(ArenaScore, (int)get("top", ArenaTopScore));
			ArenaWins = (ushort)get("win", ArenaWins);
			ArenaLosses = (ushort)get("lose", ArenaLosses);
		}
	}

	/// <summary>
	/// The tables under data/tdb as plain rows: lines starting with '#' are comments, the first
	/// other line names the columns, each further line is one record.
	/// </summary>
	public static class SocialTables
	{
		static readonly Dictionary<string, List<Dictionary<string, string>>> cache = new Dictionary<string, List<Dictionary<string, string>>>();

		public static List<Dictionary<string, string>> Rows(string table)
		{
			lock (cache)
			{
				List<Dictionary<string, string>> rows;
				if (!cache.TryGetValue(table, out rows))
				{
					StageTables.Table t = StageTables.Get(table.Substring(0, table.Length - ".txt".Length));
					cache[table] = rows = t.Rows.Select(cells => t.Header.Zip(cells, (h, c) => new KeyValuePair<string, string>(h, c)).ToDictionary(p => p.Key, p => p.Value)).ToList();
				}
				return rows;
			}
		}

		public static int Int(Dictionary<string, string> row, string column)
		{
			string value;
			int n;
			return row.TryGetValue(column, out value) && int.TryParse(value, out n) ? n : 0;
		}

		public static Dictionary<string, string> Find(string table, int uid)
		{
			return Rows(table).FirstOrDefault(r => Int(r, "UID") == uid);
		}
	}
}
