// Stand-in game server: the arena (PvP) requests. Each reply is written in the order the client's
// handler parses it (ArenaManager, ArenaHeroSelectPage, BattleController). A match is searched for a
// moment (the search can be cancelled), drafted against an opponent the account knows, with a team from
// the Hero table, and fought in the stand-in's plain battle loop (HeroStageHandlers); the season record,
// the recent matches, the heroes' results and the tier's season reward are the account's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Client_Header;
using ClientNetwork;

namespace GameServer
{
	/// <summary>One match of the account's record, as the records list sends it.</summary>
	public class ArenaMatchRecord
	{
		public bool Won;
		public int Score, Delta, OpponentScore;
		public long OpponentUid;
		public string OpponentName;
	}

	/// <summary>The account's arena state beyond its season record: the search, its recent matches, the season rewarded.</summary>
	public class ArenaState
	{
		public Timer Search;
		public readonly List<ArenaMatchRecord> Records = new List<ArenaMatchRecord>();
		/// <summary>Hero table id to its wins and losses in the account's matches.</summary>
		public readonly SortedDictionary<short, int[]> HeroResults = new SortedDictionary<short, int[]>();
		public StageBattle Pvp;
		/// <summary>The PvP turn in progress: the opponent's action, or the player's time running out.</summary>
		public Timer Turn;
		public byte TimeOvers;
		public bool SeasonRewarded;
	}

	public static class ArenaHandlers
	{
		const int DraftSize = 5;
		/// <summary>How long a search takes before the opponent is found.</summary>
		public static int SearchMs = 3000;
		/// <summary>The client's last-change phase lasts 10 seconds; the draft ends a second later.</summary>
		public static int LastChangeMs = 11000;
		const string HeroTable = "Hero/Hero.txt", TierTable = "Battle/PVP_TIER_INFO.txt";

		static readonly ConditionalWeakTable<ServerAccount, ArenaState> states = new ConditionalWeakTable<ServerAccount, ArenaState>();

		public static ArenaState State(ServerAccount a)
		{
			return states.GetOrCreateValue(a);
		}

		public static void Register(Dictionary<ushort, RequestHandler> h)
		{
			h[(ushort)CLIENT_PROTOCOL.C2S_PVP_MACTHING] = ArenaMatching;
			h[(ushort)CLIENT_PROTOCOL.C2S_PVP_MACTHING_CANCEL] = ArenaMatchingCancel;
			h[(ushort)CLIENT_PROTOCOL.C2S_PVP_PICK_LOBBY_LOADCOMPLETED] = ArenaPickLobbyLoaded;
			h[(ushort)CLIENT_PROTOCOL.C2S_PVP_PICK] = (s, p) => ArenaPick(s, p, false);
			h[(ushort)CLIENT_PROTOCOL.C2S_PVP_PICK_COMPLETED] = (s, p) => ArenaPick(s, p, true);
			h[(ushort)CLIENT_PROTOCOL.C2S_PVP_PICK_SWAP] = ArenaPickSwap;
			h[(ushort)CLIENT_PROTOCOL.C2S_PVP_LOADING] = ArenaLoading;
			h[(ushort)CLIENT_PROTOCOL.C2S_PVP_SEASON_INFO] = ArenaSeasonInfo;
			h[(ushort)CLIENT_PROTOCOL.C2S_PVP_HERO_PICK_STASTICS_INFO] = ArenaPickStatistics;
			h[(ushort)CLIENT_PROTOCOL.C2S_PVP_LEAGUE_RANK_USER_INFO] = (s, p) => ArenaRanking(s, p, true);
			h[(ushort)CLIENT_PROTOCOL.C2S_PVP_TOTAL_TOP_RANK_USER_INFO] = (s, p) => ArenaRanking(s, p, false);
			h[(ushort)CLIENT_PROTOCOL.C2S_PVP_MATCH_HISTORY_INFO] = ArenaRecords;
			h[(ushort)CLIENT_PROTOCOL.C2S_PVP_INFO_SEASON_REWARD_RECEIVE] = ArenaSeasonReward;
			h[(ushort)CLIENT_PROTOCOL.C2S_PVP_PLAY_READY] = PvpPlayReady;

			// The PvP battle's moves and actions are the battle handlers' (HeroStageHandlers, registered
			// before); its turns, its end and its give-up are the arena's.
			RequestHandler turn = h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_TURN], exit = h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_EXIT];
			h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_TURN] = (s, p) =>
			{
				if (!PvpTurn(s))
					turn(s, p);
			};
			h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_EXIT] = (s, p) =>
			{
				exit(s, p);
				PvpGivenUp(s);
			};
			foreach (ushort id in new[] { (ushort)CLIENT_PROTOCOL.C2S_BATTLE_MOVE, (ushort)CLIENT_PROTOCOL.C2S_BATTLE_ACTION })
			{
				RequestHandler inner = h[id];
				h[id] = (s, p) =>
				{
					PlayerActs(s);
					inner(s, p);
				};
			}
		}

		/// <summary>The PVP_TIER_INFO row whose score range holds the score (null if none does).</summary>
		static Dictionary<string, string> TierRow(ServerAccount a, int score)
		{
			return SocialTables.Rows(TierTable).FirstOrDefault(r =>
				SocialTables.Int(r, "PVPTIERINFO_SCORE_START") <= score && score <= SocialTables.Int(r, "PVPTIERINFO_SCORE_END"));
		}

		/// <summary>Tier and tier level of a score, from the PVP_TIER_INFO score ranges.</summary>
		static void Tier(ServerAccount a, int score, out byte tier, out byte level)
		{
			Dictionary<string, string> row = TierRow(a, score);
			tier = (byte)(row == null ? 1 : Math.Max(1, SocialTables.Int(row, "TierType")));
			level = (byte)(row == null ? 1 : Math.Max(1, SocialTables.Int(row, "TierLevel")));
		}

		static byte TierOf(ServerAccount a, int score)
		{
			byte tier, level;
			Tier(a, score, out tier, out level);
			return tier;
		}

		/// <summary>The players the account knows, without repeats: friends, recommendations, requests.</summary>
		static List<FriendEntry> KnownPlayers(ServerAccount a)
		{
			return a.Friends.Concat(a.ReceivedRequests).Concat(a.SentRequests).Concat(a.Recommended)
				.GroupBy(f => f.Uid).Select(g => g.First()).ToList();
		}

		/// <summary>
		/// No payload. With fewer heroes than a draft takes the match is refused; otherwise 176
		/// (searching) at once, and the opponent is found SearchMs later unless the search is
		/// cancelled before.
		/// </summary>
		static void ArenaMatching(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_PVP_MACTHING, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				if (a.Heroes.Count < DraftSize)
				{
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_MACTHING).W((short)EN_MESSAGE_FLAG.FLAG.MSG_PVP_MATCHING_HERO_LACK),
						a.Heroes.Count + " heroes: " + EN_MESSAGE_FLAG.FLAG.MSG_PVP_MATCHING_HERO_LACK);
					return;
				}
				EndDraft(a);
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_MACTHING).W(Wire.OK).W((sbyte)_SM_REP_PVP_MATCH_FLAG.SM_REP_PVP_MATCH_FLAG.SEARCH_WAIT), "searching");
				State(a).Search = new Timer(_ => OpponentFound(s, a), null, SearchMs, Timeout.Infinite);
			}
		}

		/// <summary>
		/// The opponent is the known player whose score is nearest; it picks its heroes in its turns
		/// (OpponentPicks). The player takes blue and picks first in every other match. 176 (found) and 177.
		/// </summary>
		static void OpponentFound(Session s, ServerAccount a)
		{
			lock (a)
			{
				ArenaState arena = State(a);
				if (arena.Search == null)
					return;
				arena.Search.Dispose();
				arena.Search = null;

				SocialState st = a.Social;
				FriendEntry rival = KnownPlayers(a).OrderBy(f => Math.Abs(f.PvpScore - st.ArenaScore)).FirstOrDefault();
				ArenaDraft d = new ArenaDraft
				{
					OpponentUid = rival != null ? rival.Uid : 990001,
					OpponentName = rival != null ? rival.Nickname : "Rival",
					OpponentScore = rival != null ? rival.PvpScore : st.ArenaScore,
					PlayerFirst = st.ArenaMatches % 2 == 0,
					Channel = (uint)(10000 + a.Uid % 90000),
				};
				d.PlayerTeam = (byte)(d.PlayerFirst ? TeamColor.Blue : TeamColor.Red);
				st.Draft = d;
				++st.ArenaMatches;

				byte tier, level;
				Tier(a, d.OpponentScore, out tier, out level);
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_MACTHING).W(Wire.OK).W((sbyte)_SM_REP_PVP_MATCH_FLAG.SM_REP_PVP_MATCH_FLAG.SET_READY), "found");
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_PICK_LOBBY_INFO).W(Wire.OK).W(d.PlayerTeam).W((byte)(d.PlayerFirst ? 1 : 0))
					.W(d.OpponentUid).W(d.OpponentName).W((uint)Math.Max(0, d.OpponentScore)).W(tier).W(level),
					"vs " + d.OpponentName + " (" + d.OpponentScore + "), " + (TeamColor)d.PlayerTeam + (d.PlayerFirst ? ", picks first" : ""));
				s.Send(Wire.Packet(GlobalChattingManager.SM_CMD_PVP_CHAT_CHANNEL).W(d.Channel), "the match's chat channel " + d.Channel);
			}
		}

		/// <summary>Stops the search and the draft in progress.</summary>
		static void EndDraft(ServerAccount a)
		{
			ArenaState arena = State(a);
			if (arena.Search != null)
				arena.Search.Dispose();
			arena.Search = null;
			SocialState st = a.Social;
			if (st.Draft != null && st.Draft.End != null)
				st.Draft.End.Dispose();
			st.Draft = null;
		}

		static void ArenaMatchingCancel(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_PVP_MACTHING_CANCEL, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
				EndDraft(a);
			s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_MACTHING_CANCEL).W(Wire.OK), "ok");
		}

		/// <summary>The hero selection page is up: short result, byte match state; the opponent opens the draft when it picks first.</summary>
		static void ArenaPickLobbyLoaded(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_PVP_PICK_LOBBY_LOADCOMPLETED, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				ArenaDraft d = a.Social.Draft;
				if (d == null)
				{
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_PICK_LOBBY_LOADCOMPLETED).W((short)EN_MESSAGE_FLAG.FLAG.MSG_MATCHING_WRONG), "no match");
					return;
				}
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_PICK_LOBBY_LOADCOMPLETED).W(Wire.OK).W((byte)0), "ok");
				if (d.Phase == 0 && !d.PlayersPhase)
					OpponentPicks(s, a, d);
			}
		}

		/// <summary>
		/// A hero as the hero selection page tells heroes apart (the same hero in its evolved form too):
		/// the Hero table's group and attribute; null for no hero.
		/// </summary>
		static string SameHero(int tableId)
		{
			Dictionary<string, string> row = tableId == 0 ? null : SocialTables.Find(HeroTable, tableId);
			return row == null ? null : SocialTables.Int(row, "HERO_Group") + "/" + SocialTables.Int(row, "HERO_AttributeType");
		}

		/// <summary>
		/// A pick (180) or the end of the player's turn (182): three hero keys, the slots of the
		/// phase in order, 0 for none; a hero that the opponent has picked is refused
		/// (MSG_PICK_DUPLICATION). The reply (181 / 183) has short result, the account, then per
		/// key the key, the hero's table id and the slot. After the turn the opponent takes its turn;
		/// after the last one both sides are ready and the draft ends once the last change is over.
		/// </summary>
		static void ArenaPick(Session s, PacketRecv p, bool complete)
		{
			long[] keys = { p.parse<long>(), p.parse<long>(), p.parse<long>() };
			ushort id = (ushort)(complete ? CLIENT_PROTOCOL.C2S_PVP_PICK_COMPLETED : CLIENT_PROTOCOL.C2S_PVP_PICK);
			int replyId = (int)(complete ? CLIENT_PROTOCOL.S2C_PVP_PICK_COMPLETED : CLIENT_PROTOCOL.S2C_PVP_PICK);
			s.Received(id, string.Join(",", keys));
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				ArenaDraft d = a.Social.Draft;
				EN_MESSAGE_FLAG.FLAG flag = EN_MESSAGE_FLAG.FLAG.MSG_OK;
				int[] slots = d == null || d.Phase >= ArenaDraft.Slots.Length ? null : ArenaDraft.Slots[d.Phase];
				if (d == null)
					flag = EN_MESSAGE_FLAG.FLAG.MSG_MATCHING_WRONG;
				else if (!d.PlayersPhase)
					flag = EN_MESSAGE_FLAG.FLAG.MSG_PICK_ORDER_WROMG;
				else if (keys.Any(k => k != 0 && !a.Heroes.Any(h => h.Key == k)))
					flag = EN_MESSAGE_FLAG.FLAG.MSG_HERO_NOT_FIND;
				else
				{
					List<long> deck = d.PlayerKeys.Where((k, slot) => !slots.Contains(slot) && k != 0)
						.Concat(keys.Take(slots.Length).Where(k => k != 0)).ToList();
					HashSet<string> theirs = new HashSet<string>(d.OpponentHeroes.Select(id => SameHero(id)).Where(h => h != null));
					if (deck.Count != deck.Distinct().Count() || deck.Any(k => theirs.Contains(SameHero(a.Hero(k).TableId))))
						flag = EN_MESSAGE_FLAG.FLAG.MSG_PICK_DUPLICATION;
					else if (complete && keys.Take(slots.Length).Any(k => k == 0))
						flag = EN_MESSAGE_FLAG.FLAG.MSG_PICK_WROMG;
				}
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(Wire.Packet(replyId).W((short)flag), flag.ToString());
					return;
				}

				PacketSend reply = Wire.Packet(replyId).W(Wire.OK).W(a.Uid);
				for (int i = 0; i < 3; ++i)
				{
					bool inPhase = i < slots.Length;
					if (inPhase)
						d.PlayerKeys[slots[i]] = keys[i];
					OwnedHero hero = inPhase ? a.Heroes.FirstOrDefault(h => h.Key == keys[i]) : null;
					reply.W(hero == null ? 0L : hero.Key).W(hero == null ? (short)0 : hero.TableId).W((byte)(inPhase ? slots[i] : 0));
				}
				s.Send(reply, complete ? "turn over" : "picked");
				if (!complete)
					return;

				++d.Phase;
				if (d.Phase == ArenaDraft.Slots.Length)
					DraftReady(s, a, d);
				else if (!d.PlayersPhase)
					OpponentPicks(s, a, d);
			}
		}

		/// <summary>
		/// The opponent's turn: its heroes for the phase's slots (181), then its turn over (183). As its
		/// player's hero selection page would, it picks no hero that either team holds; of the Hero table's
		/// heroes it takes those that the account does not hold first, so that the player keeps a team.
		/// </summary>
		static void OpponentPicks(Session s, ServerAccount a, ArenaDraft d)
		{
			int[] slots = ArenaDraft.Slots[d.Phase];
			HashSet<string> taken = new HashSet<string>(d.PlayerKeys.Select(a.Hero).Where(h => h != null).Select(h => SameHero(h.TableId))
				.Concat(d.OpponentHeroes.Select(id => SameHero(id))).Where(h => h != null));
			HashSet<string> held = new HashSet<string>(a.Heroes.Select(h => SameHero(h.TableId)).Where(h => h != null));
			short[] heroes = SocialTables.Rows(HeroTable).Select(r => (short)SocialTables.Int(r, "UID")).Where(id => id > 0)
				.OrderBy(id => held.Contains(SameHero(id))).ThenBy(id => id).ToArray();
			foreach (int slot in slots)
			{
				short pick = heroes.FirstOrDefault(id => !taken.Contains(SameHero(id)));
				d.OpponentHeroes[slot] = pick;
				taken.Add(SameHero(pick));
			}
			foreach (int id in new[] { (int)CLIENT_PROTOCOL.S2C_PVP_PICK, (int)CLIENT_PROTOCOL.S2C_PVP_PICK_COMPLETED })
			{
				PacketSend p = Wire.Packet(id).W(Wire.OK).W(d.OpponentUid);
				for (int i = 0; i < 3; ++i)
				{
					if (i < slots.Length)
						p.W(d.OpponentKey(slots[i])).W(d.OpponentHeroes[slots[i]]).W((byte)slots[i]);
					else
						p.W(0L).W((short)0).W((byte)0);
				}
				s.Send(p, d.OpponentName + " " + (id == (int)CLIENT_PROTOCOL.S2C_PVP_PICK ? "picks " + string.Join(",", slots.Select(x => d.OpponentHeroes[x])) : "turn over"));
			}
			++d.Phase;
			if (d.Phase == ArenaDraft.Slots.Length)
				DraftReady(s, a, d);
		}

		/// <summary>
		/// Both teams are full: S2C_PVP_READY, the picks counted in the account's statistics; when the
		/// last change is over the battle starts (185).
		/// </summary>
		static void DraftReady(Session s, ServerAccount a, ArenaDraft d)
		{
			s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_READY).W(Wire.OK), "both teams picked");
			foreach (long key in d.PlayerKeys)
			{
				OwnedHero hero = a.Heroes.FirstOrDefault(h => h.Key == key);
				if (hero == null)
					continue;
				int picks;
				a.Social.ArenaPicks.TryGetValue(hero.TableId, out picks);
				a.Social.ArenaPicks[hero.TableId] = picks + 1;
			}
			d.End = new Timer(_ =>
			{
				lock (a)
				{
					if (a.Social.Draft == d)
						PvpInfo(s, a, d);
				}
			}, null, LastChangeMs, Timeout.Infinite);
		}

		/// <summary>Two of the player's picked heroes change places: short result, the account, both keys.</summary>
		static void ArenaPickSwap(Session s, PacketRecv p)
		{
			long first = p.parse<long>(), second = p.parse<long>();
			s.Received((ushort)CLIENT_PROTOCOL.C2S_PVP_PICK_SWAP, first + "<->" + second);
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				ArenaDraft d = a.Social.Draft;
				int i = d == null ? -1 : Array.IndexOf(d.PlayerKeys, first), j = d == null ? -1 : Array.IndexOf(d.PlayerKeys, second);
				if (i < 0 || j < 0 || first == 0 || second == 0)
				{
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_PICK_SWAP).W((short)EN_MESSAGE_FLAG.FLAG.MSG_PICK_WROMG), EN_MESSAGE_FLAG.FLAG.MSG_PICK_WROMG.ToString());
					return;
				}
				d.PlayerKeys[i] = second;
				d.PlayerKeys[j] = first;
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_PICK_SWAP).W(Wire.OK).W(a.Uid).W(first).W(second), "slots " + i + "," + j);
			}
		}

		/// <summary>byte percent in; short result, account, percent out for the player and for the opponent.</summary>
		static void ArenaLoading(Session s, PacketRecv p)
		{
			byte percent = 0;
			p.parse(ref percent);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_PVP_LOADING, percent + "%");
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_LOADING).W(Wire.OK).W(a.Uid).W(percent), percent + "%");
				if (a.Social.Draft != null)
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_LOADING).W(Wire.OK).W(a.Social.Draft.OpponentUid).W(percent), "opponent " + percent + "%");
			}
		}

		/// <summary>
		/// short result, score, top score, tier, tier level, league rank and size (the account among
		/// the players it knows in its tier), wins, losses, then the five most drafted heroes
		/// (hero id, wins, drafts, share of the account's drafts).
		/// </summary>
		static void ArenaSeasonInfo(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_PVP_SEASON_INFO, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				SocialState st = a.Social;
				byte tier, level;
				Tier(a, st.ArenaScore, out tier, out level);
				List<RankRow> league = Ranking(a, true);
				int rank = league.FindIndex(r => r.Uid == a.Uid) + 1;

				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_SEASON_INFO).W(Wire.OK)
					.W((uint)Math.Max(0, st.ArenaScore)).W((uint)Math.Max(0, st.ArenaTopScore)).W(tier).W(level)
					.W((uint)rank).W((uint)league.Count).W(st.ArenaWins).W(st.ArenaLosses);
				List<KeyValuePair<short, int>> most = st.ArenaPicks.OrderByDescending(x => x.Value).ThenBy(x => x.Key).Take(5).ToList();
				for (int i = 0; i < 5; ++i)
				{
					if (i < most.Count)
						reply.W((int)most[i].Key).W((uint)Results(a, most[i].Key)[0]).W((uint)most[i].Value).W(st.ArenaMatches == 0 ? 0f : (float)most[i].Value / st.ArenaMatches);
					else
						reply.W(0).W(0u).W(0u).W(0f);
				}
				s.Send(reply, "score=" + st.ArenaScore + " tier=" + tier + "-" + level + " rank " + rank + "/" + league.Count);
			}
		}

		/// <summary>A hero's wins and losses in the account's matches.</summary>
		static int[] Results(ServerAccount a, short hero)
		{
			int[] results;
			if (!State(a).HeroResults.TryGetValue(hero, out results))
				State(a).HeroResults[hero] = results = new int[2];
			return results;
		}

		/// <summary>short result, byte count, per drafted hero, most drafted first: int id, ushort drafts, wins, losses.</summary>
		static void ArenaPickStatistics(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_PVP_HERO_PICK_STASTICS_INFO, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				List<KeyValuePair<short, int>> picks = a.Social.ArenaPicks.OrderByDescending(x => x.Value).ThenBy(x => x.Key).Take(byte.MaxValue).ToList();
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_HERO_PICK_STASTICS_INFO).W(Wire.OK).W((byte)picks.Count);
				foreach (KeyValuePair<short, int> x in picks)
					reply.W((int)x.Key).W((ushort)Math.Min(x.Value, ushort.MaxValue)).W((ushort)Results(a, x.Key)[0]).W((ushort)Results(a, x.Key)[1]);
				s.Send(reply, picks.Count + " heroes");
			}
		}

		class RankRow
		{
			public long Uid, LeaderHero;
			public string Nickname;
			public int Score;
		}

		/// <summary>The account and the players it knows, best score first; the league keeps those of the account's tier.</summary>
		static List<RankRow> Ranking(ServerAccount a, bool league)
		{
			OwnedHero leader = a.Heroes.FirstOrDefault(h => h.Key == a.LeaderKey);
			List<RankRow> rows = KnownPlayers(a).Where(f => f.Uid != a.Uid)
				.Select(f => new RankRow { Uid = f.Uid, LeaderHero = f.LeaderHero, Nickname = f.Nickname, Score = f.PvpScore }).ToList();
			rows.Add(new RankRow { Uid = a.Uid, LeaderHero = leader == null ? 0 : leader.TableId, Nickname = a.Nickname, Score = a.Social.ArenaScore });
			if (league)
			{
				byte tier = TierOf(a, a.Social.ArenaScore);
				rows = rows.Where(r => TierOf(a, r.Score) == tier).ToList();
			}
			return rows.OrderByDescending(r => r.Score).ThenBy(r => r.Uid != a.Uid).ToList();
		}

		/// <summary>short result, ushort count, per row: account, leader hero id, nickname, guild, score.</summary>
		static void ArenaRanking(Session s, PacketRecv p, bool league)
		{
			ushort id = (ushort)(league ? CLIENT_PROTOCOL.C2S_PVP_LEAGUE_RANK_USER_INFO : CLIENT_PROTOCOL.C2S_PVP_TOTAL_TOP_RANK_USER_INFO);
			s.Received(id, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				List<RankRow> rows = Ranking(a, league).Take(100).ToList();
				PacketSend reply = Wire.Packet(id + 1).W(Wire.OK).W((ushort)rows.Count);
				foreach (RankRow r in rows)
					reply.W(r.Uid).W(r.LeaderHero).W(r.Nickname).W("").W((uint)Math.Max(0, r.Score));
				s.Send(reply, rows.Count + " players");
			}
		}

		/// <summary>
		/// short result, byte count of recent matches (newest first, at most 20), per match: byte 1
		/// for a win, uint score after it, short change, long opponent, string its name, uint its score.
		/// </summary>
		static void ArenaRecords(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_PVP_MATCH_HISTORY_INFO, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				List<ArenaMatchRecord> records = State(a).Records.AsEnumerable().Reverse().Take(20).ToList();
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_MATCH_HISTORY_INFO).W(Wire.OK).W((byte)records.Count);
				foreach (ArenaMatchRecord r in records)
					reply.W((byte)(r.Won ? 1 : 0)).W((uint)Math.Max(0, r.Score)).W((short)r.Delta).W(r.OpponentUid).W(r.OpponentName).W((uint)Math.Max(0, r.OpponentScore));
				s.Send(reply, records.Count + " matches");
			}
		}

		/// <summary>
		/// The season reward of the account's tier, once a season: the tier row's NormalReward1 in
		/// gold and NormalReward3 in free garnets (the columns named by their REWARD_TYPE), paid into
		/// the account. short result, byte count, per reward: byte type, ushort index, uint count.
		/// </summary>
		static void ArenaSeasonReward(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_PVP_INFO_SEASON_REWARD_RECEIVE, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				ArenaState arena = State(a);
				if (arena.SeasonRewarded)
				{
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_INFO_SEASON_REWARD_RECEIVE).W((short)EN_MESSAGE_FLAG.FLAG.MSG_ALREADY_RECEIVED), EN_MESSAGE_FLAG.FLAG.MSG_ALREADY_RECEIVED.ToString());
					return;
				}
				arena.SeasonRewarded = true;
				Dictionary<string, string> row = TierRow(a, a.Social.ArenaScore);
				var rewards = new[]
				{
					new { Type = TypeREWARDTYPE.REWARD_TYPE.GOLD, Count = row == null ? 0 : SocialTables.Int(row, "NormalReward1") },
					new { Type = TypeREWARDTYPE.REWARD_TYPE.GOLD_DIA_EVENT, Count = row == null ? 0 : SocialTables.Int(row, "NormalReward3") },
				}.Where(r => r.Count > 0).ToList();
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_INFO_SEASON_REWARD_RECEIVE).W(Wire.OK).W((byte)rewards.Count);
				foreach (var r in rewards)
					reply.W((byte)r.Type).W((ushort)0).W((uint)r.Count);
				s.Send(reply, string.Join(", ", rewards.Select(r => r.Type + " x" + r.Count)));
				foreach (var r in rewards)
					ItemHandlers.Grant(s, a, r.Type, 0, r.Count);
			}
		}

		#region PvP battle

		/// <summary>The arena's battle map: the first adventure stage's field, the battle map laid here.</summary>
		const ushort PvpStage = 10101;
		const int WinScore = 20, LossScore = 10;
		/// <summary>How long the opponent takes to act, and the player's time for a turn (the client counts 30 seconds).</summary>
		public static int OpponentTurnMs = 2000, PvpTurnMs = 30000;

		/// <summary>
		/// The battle of the drafted teams, played by the stand-in's plain loop: the player's heroes on
		/// tiles 0.., the opponent's (with the Hero table's base and active skills, played by the server
		/// as monsters are) on tiles 20... 185: short result, blue account, name, score, red account,
		/// name, score, ushort stage, byte count, per unit its key and the unit.
		/// </summary>
		static void PvpInfo(Session s, ServerAccount a, ArenaDraft d)
		{
			byte theirs = (byte)(d.PlayerTeam == (byte)TeamColor.Blue ? TeamColor.Red : TeamColor.Blue);
			StageBattle b = new StageBattle { StageId = PvpStage, DeckType = (int)EN_SERVER_COMMON.__DECK__.DECK_ARENA_PLAYER };
			foreach (OwnedHero h in d.PlayerKeys.Select(a.Hero).Where(h => h != null))
			{
				BattleUnit u = StageBattle.HeroUnit(b.Units.Count + 1, h.Key, (ushort)h.TableId, h.Level, h.Skills);
				u.Team = d.PlayerTeam;
				u.Tile = (ushort)b.Units.Count;
				b.Units.Add(u);
			}
			for (int slot = 0; slot < DraftSize; ++slot)
			{
				ushort[] skills = new[] { "BASE_SKILL", "ACTIVE_SKILL1", "ACTIVE_SKILL2", "ACTIVE_SKILL3" }
					.Select(c => (ushort)StageTables.Get("Hero/Hero").Int(d.OpponentHeroes[slot], c)).ToArray();
				BattleUnit u = StageBattle.HeroUnit(b.Units.Count + 1, d.OpponentKey(slot), (ushort)d.OpponentHeroes[slot], 1, skills);
				u.Team = theirs;
				u.IsHero = false;
				u.Tile = (ushort)(20 + slot);
				u.Direction = 180;
				b.Units.Add(u);
			}
			a.Battle = b;
			State(a).Pvp = b;

			bool blue = d.PlayerTeam == (byte)TeamColor.Blue;
			PacketSend p = Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_INFO).W(Wire.OK);
			if (blue)
				p.W(a.Uid).W(a.Nickname).W((uint)a.Social.ArenaScore).W(d.OpponentUid).W(d.OpponentName).W((uint)d.OpponentScore);
			else
				p.W(d.OpponentUid).W(d.OpponentName).W((uint)d.OpponentScore).W(a.Uid).W(a.Nickname).W((uint)a.Social.ArenaScore);
			p.W(PvpStage).W((byte)b.Units.Count);
			foreach (BattleUnit u in b.Units)
			{
				p.W(u.HeroKey);
				HeroStageHandlers.WriteUnit(p, u);
			}
			s.Send(p, "battle vs " + d.OpponentName + ", " + b.Units.Count + " units on stage " + PvpStage);
		}

		/// <summary>Both sides have loaded: ushort result, the account; then the first turn.</summary>
		static void PvpPlayReady(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_PVP_PLAY_READY, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				StageBattle b = State(a).Pvp;
				if (b == null || b != a.Battle || b.Started)
				{
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_PLAY_READY).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_STATE_WRONG), "no battle to start");
					return;
				}
				b.Started = true;
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_PLAY_READY).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK).W(a.Uid), "ok");
				NextTurn(s, a, b);
			}
		}

		/// <summary>The client has played a turn of the PvP battle: the next one, or the end.</summary>
		static bool PvpTurn(Session s)
		{
			ServerAccount a = s.Account;
			if (a == null)
				return false;
			lock (a)
			{
				StageBattle b = State(a).Pvp;
				if (b == null || b != a.Battle)
					return false;
				s.Received((ushort)CLIENT_PROTOCOL.C2S_BATTLE_TURN, "");
				NextTurn(s, a, b);
				return true;
			}
		}

		/// <summary>
		/// The turn table with the next unit first. The opponent acts OpponentTurnMs later, as its
		/// player would; a unit of the player that has not acted within PvpTurnMs is played by the
		/// server after S2C_PVP_TURN_TIME_OVER (ushort result, the account, byte time-overs so far).
		/// A unit played here stays where it is (no move is sent, as none is made) and uses its basic
		/// skill (its first skill, as the client takes it) on the first unit of the other side. A lost
		/// side ends the battle.
		/// </summary>
		static void NextTurn(Session s, ServerAccount a, StageBattle b)
		{
			ArenaState arena = State(a);
			if (arena.Turn != null)
				arena.Turn.Dispose();
			arena.Turn = null;
			if (b.Won || b.Lost)
			{
				EndPvp(s, a, b, b.Won, EN_SERVER_COMMON.__PVP_RESULT__.PVP_RESULT_CLEAR);
				return;
			}
			BattleUnit u = b.NextTurn();
			HeroStageHandlers.SendTurnTable(s, b);
			arena.Turn = new Timer(_ =>
			{
				lock (a)
				{
					if (arena.Pvp != b || b.Active != u || arena.Turn == null)
						return;
					arena.Turn.Dispose();
					arena.Turn = null;
					if (u.IsHero)
						s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_TURN_TIME_OVER).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK).W(a.Uid).W(++arena.TimeOvers),
							"unit " + u.Id + " out of time");
					HeroStageHandlers.Act(s, b, u, u.Skills[0] != 0 ? u.Skills[0] : u.BaseSkill, b.FirstFoe(u).Tile);
					// the opponent's client ends its unit's turn once the action has played
					if (!u.IsHero)
						arena.Turn = new Timer(__ =>
						{
							lock (a)
							{
								if (arena.Pvp == b && b.Active == u)
									NextTurn(s, a, b);
							}
						}, null, OpponentTurnMs, Timeout.Infinite);
				}
			}, null, u.IsHero ? PvpTurnMs : OpponentTurnMs, Timeout.Infinite);
		}

		/// <summary>The player moves or acts in its turn: the server does not play the unit.</summary>
		static void PlayerActs(Session s)
		{
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				ArenaState arena = State(a);
				if (arena.Pvp != null && arena.Turn != null && arena.Pvp.Active != null && arena.Pvp.Active.IsHero)
				{
					arena.Turn.Dispose();
					arena.Turn = null;
				}
			}
		}

		/// <summary>The player left the PvP battle (the battle exit has answered): a loss by giving up.</summary>
		static void PvpGivenUp(Session s)
		{
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				StageBattle b = State(a).Pvp;
				if (b != null)
					EndPvp(s, a, b, false, EN_SERVER_COMMON.__PVP_RESULT__.PVP_RESULT_GIVE_UP);
			}
		}

		/// <summary>
		/// The match counts in the season record (score, wins or losses), the recent matches and the
		/// drafted heroes' results, and pays the tier's arena coins (REWARD_COIN_COUNT_1 for a win, _2
		/// for a loss). 189: ushort result, byte winning team, byte reason, blue's score before and
		/// after, red's, byte arena coins, byte first win of the tier, two reward slots (none).
		/// </summary>
		static void EndPvp(Session s, ServerAccount a, StageBattle b, bool won, EN_SERVER_COMMON.__PVP_RESULT__ reason)
		{
			ArenaState arena = State(a);
			SocialState st = a.Social;
			ArenaDraft d = st.Draft;
			b.Ended = true;
			arena.Pvp = null;
			arena.TimeOvers = 0;
			if (arena.Turn != null)
				arena.Turn.Dispose();
			arena.Turn = null;
			if (a.Battle == b)
				a.Battle = null;
			EndDraft(a);

			Dictionary<string, string> tier = TierRow(a, st.ArenaScore);
			int coins = tier == null ? 0 : SocialTables.Int(tier, won ? "REWARD_COIN_COUNT_1" : "REWARD_COIN_COUNT_2");
			int delta = won ? WinScore : -Math.Min(LossScore, st.ArenaScore);
			st.ArenaScore += delta;
			st.ArenaTopScore = Math.Max(st.ArenaTopScore, st.ArenaScore);
			if (won)
				++st.ArenaWins;
			else
				++st.ArenaLosses;
			arena.Records.Add(new ArenaMatchRecord
			{
				Won = won, Score = st.ArenaScore, Delta = delta,
				OpponentUid = d == null ? 0 : d.OpponentUid, OpponentName = d == null ? "" : d.OpponentName, OpponentScore = d == null ? 0 : d.OpponentScore,
			});
			foreach (BattleUnit u in b.Heroes)
				++Results(a, (short)u.TableId)[won ? 0 : 1];

			// each side's score before and after the match, as the result popup shows them (its own side's)
			int other = d == null ? 0 : d.OpponentScore, otherAfter = Math.Max(0, other - delta);
			uint[] mine = { (uint)(st.ArenaScore - delta), (uint)st.ArenaScore }, theirs = { (uint)other, (uint)otherAfter };
			bool blue = b.Heroes.Select(u => u.Team).FirstOrDefault() == (byte)TeamColor.Blue;
			uint[] bluePair = blue ? mine : theirs, redPair = blue ? theirs : mine;
			PacketSend p = Wire.Packet((int)CLIENT_PROTOCOL.S2C_PVP_END).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK)
				.W((byte)(blue == won ? TeamColor.Blue : TeamColor.Red)).W((byte)reason)
				.W(bluePair[0]).W(bluePair[1]).W(redPair[0]).W(redPair[1]).W((byte)coins).W((byte)0);
			for (int i = 0; i < 2; ++i)
				p.W((byte)0).W((ushort)0).W(0u);
			s.Send(p, (won ? "won" : "lost") + " (" + reason + "), score " + st.ArenaScore + " (" + delta + "), " + coins + " arena coins");
			if (coins > 0)
				ItemHandlers.Grant(s, a, TypeREWARDTYPE.REWARD_TYPE.PVP_COIN, 0, coins);
		}

		#endregion
	}
}
