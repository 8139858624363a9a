// Stand-in game server: the laboratory's slots pushed at login, and the raid room that two players share
// (RaidManager, RaidReadyPage, ArenaManager's raid invitation).
using System.Collections.Generic;
using System.Linq;
using Client_Header;
using ClientNetwork;

namespace GameServer
{
	public static class RaidHandlers
	{
		public static void Register(Dictionary<ushort, RequestHandler> h)
		{
			RequestHandler loadDone;
			h.TryGetValue((ushort)EN_NETWORK.REQ.LOAD_INFO_DONE, out loadDone);
			h[(ushort)EN_NETWORK.REQ.LOAD_INFO_DONE] = (s, p) => { if (loadDone != null) loadDone(s, p); SendLaboratorySlots(s); };

			h[(ushort)CLIENT_PROTOCOL.CM_QRY_RAID_MATCH] = RaidMatch;
			h[RaidManager.CM_QRY_RAID_PICK_HERO] = PickHero;
			h[RaidManager.CM_QRY_READY_RAID_START] = Ready;
			h[RaidManager.CM_QRY_RAID_CHAGE_MODE] = ChangeMode;
			h[RaidManager.CM_QRY_RAID_EXIT] = Exit;
			RequestHandler invite;
			h.TryGetValue(ArenaManager.CM_QRY_INVITE_FRIEND_BATTLE, out invite);
			h[ArenaManager.CM_QRY_INVITE_FRIEND_BATTLE] = (s, p) => AcceptInvitation(s, p, invite);

			// The raid battle's moves, actions and auto mode are the battle handlers' (HeroStageHandlers,
			// registered before); its start and turns are the raid's.
			RequestHandler start = h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_START], turn = h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_TURN];
			h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_START] = (s, p) => { if (!RaidTurn(s, true)) start(s, p); };
			h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_TURN] = (s, p) => { if (!RaidTurn(s, false)) turn(s, p); };
		}

		/// <summary>The laboratory's slots as the server pushes them (322): ushort count, the slot records.</summary>
		static void SendLaboratorySlots(Session s)
		{
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				PacketSend push = Wire.Packet((int)CLIENT_PROTOCOL.SM_CMD_ADVENTURE_LABORATORY_SLOT_INFO).W((ushort)a.LabSlots.Length);
				for (int i = 0; i < a.LabSlots.Length; ++i)
				{
					LoadAdventureLaboratoryInfo slot = a.LabSlotRecord(i);
					push.Add(ref slot);
				}
				s.Send(push, a.LabSlots.Length + " slots");
			}
		}
	
		#region Raid room

		/// <summary>A hero a member picked for the raid.</summary>
		sealed class Pick
		{
			public long Key;
			public ushort Hero;
			public sbyte Slot, Star;
			public ushort Level;
		}

		/// <summary>One of the two players of a room: its session, picks and ready state.</summary>
		sealed class Member
		{
			public Session Session;
			public readonly List<Pick> Picks = new List<Pick>();
			public bool Ready;
		}

		/// <summary>A raid room: its raid, number, public flag and members by team (leader 0, member 1).</summary>
		sealed class Room
		{
			public uint Raid, Number;
			public byte IsPublic;
			public readonly Member[] Members = new Member[2];

			public RaidInfo Info
			{
				get { return new RaidInfo { m_dwRaidUID = Raid, m_dwRoomNumber = Number, m_byIsPublic = IsPublic }; }
			}

			public IEnumerable<Member> Present
			{
				get { return Members.Where(m => m != null); }
			}
		}

		static readonly Dictionary<uint, Room> rooms = new Dictionary<uint, Room>();

		/// <summary>The room the session is in and its team there (null when none).</summary>
		static Room RoomOf(Session s, out int team)
		{
			foreach (Room r in rooms.Values)
				for (team = 0; team < 2; ++team)
					if (r.Members[team] != null && r.Members[team].Session == s)
						return r;
			team = -1;
			return null;
		}

		/// <summary>
		/// Type (make room, random search, room number, stop), raid, room number, public. Making a
		/// room makes the player its leader; a random search joins a public room of that raid that
		/// waits for a member (else it goes on: 0), a room number joins that room (2: no such room,
		/// 3: full); stop ends the search (0). A join is answered 1 with the raid's reward item and
		/// the room, and both members get the room's snapshot (328).
		/// </summary>
		static void RaidMatch(Session s, PacketRecv p)
		{
			sbyte type = 0, isPublic = 0;
			uint raid = 0, number = 0;
			p.parse(ref type);
			p.parse(ref raid);
			p.parse(ref number);
			p.parse(ref isPublic);
			_CM_QRY_RAID_MATCH_FLAG.FLAG match = (_CM_QRY_RAID_MATCH_FLAG.FLAG)type;
			s.Received((ushort)CLIENT_PROTOCOL.CM_QRY_RAID_MATCH, match + " raid=" + raid + " room=" + number + " public=" + isPublic);
			if (s.Account == null)
				return;

			PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_RAID_MATCH);
			lock (rooms)
			{
				Room room;
				if (match == _CM_QRY_RAID_MATCH_FLAG.FLAG.STOP_SEARCH)
				{
					s.Send(reply.W((sbyte)0), "search stopped");
					return;
				}
				if (match == _CM_QRY_RAID_MATCH_FLAG.FLAG.MAKE_ROOM)
				{
					if (!StageTables.Get("Raid/Raid_Info").Has((int)raid))
					{
						s.Send(reply.W((sbyte)5), "no raid " + raid);
						return;
					}
					Leave(s);
					room = new Room { Raid = raid, Number = (uint)(1000 + s.Account.Uid % 9000), IsPublic = (byte)(isPublic != 0 ? 1 : 0) };
					while (rooms.ContainsKey(room.Number))
						++room.Number;
					rooms[room.Number] = room;
					Join(s, room, (int)TeamMember.FLAG.LEADER);
					return;
				}
				if (match == _CM_QRY_RAID_MATCH_FLAG.FLAG.RANDOM_SEARCH)
				{
					room = rooms.Values.FirstOrDefault(r => r.Raid == raid && r.IsPublic == 1 && r.Members[1] == null && r.Members[0] != null && r.Members[0].Session != s);
					if (room == null)
					{
						s.Send(reply.W((sbyte)0), "no room waits, searching");
						return;
					}
				}
				else if (!rooms.TryGetValue(number, out room))
				{
					s.Send(reply.W((sbyte)2), "no room " + number);
					return;
				}
				else if (room.Members[1] != null)
				{
					s.Send(reply.W((sbyte)3), "room " + number + " full");
					return;
				}
				Leave(s);
				Join(s, room, (int)TeamMember.FLAG.MEMBER1);
			}
		}

		static void Join(Session s, Room room, int team)
		{
			room.Members[team] = new Member { Session = s };
			s.Send(Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_RAID_MATCH).W((sbyte)1).W(room.Number)
				.W(StageTables.Get("Raid/Raid_Info").Str((int)room.Raid, "RewardItemName")).W((ushort)1).W(room.Info),
				"room " + room.Number + " of raid " + room.Raid + " as team " + team);
			s.Send(Wire.Packet(GlobalChattingManager.SM_CMD_RAID_CHAT_CHANNEL).W(room.Number), "the room's chat channel " + room.Number);
			foreach (Member to in room.Present)
				SendUserSet(to.Session, room, team);
		}

		/// <summary>
		/// The room's snapshot (328): warning 0, the room, the last to join, the member count, then per
		/// member its pick count, team, level, name and picks (hero, slot, star rank); a player's own
		/// picks by key, the other's by hero.
		/// </summary>
		static void SendUserSet(Session to, Room room, int lastJoin)
		{
			List<int> teams = Enumerable.Range(0, 2).Where(t => room.Members[t] != null).ToList();
			PacketSend p = Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_RAID_USER_SET).W((sbyte)0).W(room.Info).W((sbyte)lastJoin).W((sbyte)teams.Count);
			foreach (int t in teams)
			{
				Member m = room.Members[t];
				ServerAccount a = m.Session.Account;
				p.W((sbyte)m.Picks.Count).W((sbyte)t).W((int)a.Level).W(a.Nickname);
				foreach (Pick pick in m.Picks)
					p.W(m.Session == to ? (int)pick.Key : (int)pick.Hero).W(pick.Slot).W((ushort)pick.Star);
			}
			to.Send(p, teams.Count + " members");
		}

		/// <summary>The other members of the session's room whose number is the chat channel (null when it is not in that room).</summary>
		public static List<Session> RoomMates(Session s, uint number)
		{
			lock (rooms)
			{
				int team;
				Room room = RoomOf(s, out team);
				return room == null || room.Number != number ? null : room.Present.Where(m => m.Session != s).Select(m => m.Session).ToList();
			}
		}

		/// <summary>Takes the session out of its room; the other member hears of it (329, OPPONENT_OUT).</summary>
		static void Leave(Session s)
		{
			int team;
			Room room = RoomOf(s, out team);
			if (room == null)
				return;
			room.Members[team] = null;
			foreach (Member other in room.Present)
			{
				other.Ready = false;
				SendPick(other.Session, _SM_REP_RAID_PICK_HERO_FLAG.SM_REP_RAID_PICK_HERO_FLAG.OPPONENT_OUT, team, 0, 0, 0, 0, "team " + team + " left");
			}
			if (team == (int)TeamMember.FLAG.LEADER || !room.Present.Any())
				rooms.Remove(room.Number);
		}

		static void SendPick(Session to, _SM_REP_RAID_PICK_HERO_FLAG.SM_REP_RAID_PICK_HERO_FLAG flag, int team, int hero, sbyte slot, sbyte star, ushort level, string detail)
		{
			to.Send(Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_RAID_PICK_HERO).W((sbyte)flag).W((sbyte)team).W(hero).W(slot).W(star).W(level), detail);
		}

		/// <summary>
		/// Flag (pick, unpick), slot, hero key, star rank, level: a pick of one of the account's heroes
		/// into a free slot, or an unpick of a picked one, goes to both members (329: the picker's
		/// own by key, the other's by hero); anything else is a pick error to the picker.
		/// </summary>
		static void PickHero(Session s, PacketRecv p)
		{
			sbyte flag = 0, slot = 0, star = 0;
			long key = 0;
			ushort level = 0;
			p.parse(ref flag);
			p.parse(ref slot);
			p.parse(ref key);
			p.parse(ref star);
			p.parse(ref level);
			_SM_REP_RAID_PICK_HERO_FLAG.SM_REP_RAID_PICK_HERO_FLAG kind = (_SM_REP_RAID_PICK_HERO_FLAG.SM_REP_RAID_PICK_HERO_FLAG)flag;
			s.Received(RaidManager.CM_QRY_RAID_PICK_HERO, kind + " slot=" + slot + " hero key=" + key);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (rooms)
			{
				int team;
				Room room = RoomOf(s, out team);
				Member me = room == null ? null : room.Members[team];
				OwnedHero hero;
				lock (a)
					hero = a.Hero(key);
				Pick pick = me == null ? null : me.Picks.FirstOrDefault(k => k.Key == key);
				bool ok = me != null && !me.Ready && hero != null
					&& (kind == _SM_REP_RAID_PICK_HERO_FLAG.SM_REP_RAID_PICK_HERO_FLAG.PICK_HERO ? pick == null && me.Picks.Count < 3
						: kind == _SM_REP_RAID_PICK_HERO_FLAG.SM_REP_RAID_PICK_HERO_FLAG.UNPICK_HERO && pick != null);
				if (!ok)
				{
					SendPick(s, _SM_REP_RAID_PICK_HERO_FLAG.SM_REP_RAID_PICK_HERO_FLAG.PICK_ERROR, team, (int)key, slot, star, level, "PICK_ERROR");
					return;
				}
				if (pick == null)
					me.Picks.Add(pick = new Pick { Key = key, Hero = (ushort)hero.TableId, Slot = slot, Star = star, Level = level });
				else
					me.Picks.Remove(pick);
				foreach (Member to in room.Present)
					SendPick(to.Session, kind, team, to == me ? (int)pick.Key : pick.Hero, pick.Slot, pick.Star, pick.Level, kind + " hero " + pick.Hero + " of team " + team);
			}
		}

		/// <summary>
		/// Flag: ready (with three picks) and ready cancel go to both members (flag, team); the
		/// leader's start, with both members ready, sends both the battle's units (331).
		/// </summary>
		static void Ready(Session s, PacketRecv p)
		{
			sbyte flag = 0;
			p.parse(ref flag);
			_SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG kind = (_SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG)flag;
			s.Received(RaidManager.CM_QRY_READY_RAID_START, kind.ToString());
			if (s.Account == null)
				return;

			lock (rooms)
			{
				int team;
				Room room = RoomOf(s, out team);
				_SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG result = kind;
				if (room == null)
					result = _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.UNKNOWN_ERROR;
				else if (kind == _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.SET_READY && room.Members[team].Picks.Count < 3)
					result = _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.NEED_HERO_PICK;
				else if (kind == _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.RAID_START && team != (int)TeamMember.FLAG.LEADER)
					result = _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.NOT_LEADER;
				else if (kind == _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.RAID_START && room.Members.Any(m => m == null || !m.Ready))
					result = _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.NEED_MEMBER_READY;
				else if (kind > _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.RAID_START)
					result = _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.UNKNOWN_ERROR;

				if (result == _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.RAID_START)
				{
					StartBattle(room);
					return;
				}
				if (result == kind)
					room.Members[team].Ready = kind == _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.SET_READY;
				IEnumerable<Member> to = result == kind ? room.Present : new[] { new Member { Session = s } };
				foreach (Member m in to)
					m.Session.Send(Wire.Packet(RaidManager.SM_REP_READY_RAID_START).W((sbyte)result).W((sbyte)team), result + " of team " + team);
			}
		}

		/// <summary>The raid battles in play: each member's copy and the member's team.</summary>
		static readonly Dictionary<StageBattle, int> battles = new Dictionary<StageBattle, int>();

		/// <summary>
		/// The battle's units (331) to both members: the picked heroes (battle index, hero, level, HP,
		/// start tile, team, owner 0 with the eight stats, star rank and attribute), then the
		/// monsters of the raid's stage (battle index, monster, level, HP, start tile). Each member
		/// plays the battle in its own copy (its account's battle) by the plain loop.
		/// </summary>
		static void StartBattle(Room room)
		{
			ushort stage = (ushort)StageTables.Get("Raid/Raid_Info").Int((int)room.Raid, "STAGE_FK");
			List<Pick> picks = room.Members.SelectMany(m => m.Picks).ToList();
			StageTables.Table hero = StageTables.Get("Hero/Hero");
			for (int team = 0; team < 2; ++team)
			{
				StageBattle b = Units(room, stage, team);
				List<BattleUnit> heroes = b.Heroes.ToList(), monsters = b.Monsters.ToList();
				PacketSend p = Wire.Packet((int)CLIENT_PROTOCOL.SM_CMD_RAID_INIT_BATTLE).W((sbyte)heroes.Count);
				for (int i = 0; i < heroes.Count; ++i)
				{
					BattleUnit u = heroes[i];
					p.W((sbyte)u.Id).W(u.TableId).W((uint)u.Level).W((uint)u.Hp).W(u.Tile).W((sbyte)u.Team).W((sbyte)0);
					for (int f = 0; f < 8; ++f)
						p.W(0f);
					p.W((ushort)picks[i].Star).W((sbyte)hero.Int(u.TableId, "ATTRIBUTE"));
				}
				p.W((sbyte)monsters.Count);
				foreach (BattleUnit u in monsters)
					p.W((sbyte)u.Id).W(u.TableId).W((uint)u.Level).W((uint)u.Hp).W(u.Tile);
				Session to = room.Members[team].Session;
				lock (to.Account)
				{
					if (to.Account.Battle != null)
						battles.Remove(to.Account.Battle);
					to.Account.Battle = b;
					battles[b] = team;
				}
				to.Send(p, heroes.Count + " heroes, " + monsters.Count + " monsters of stage " + stage);
			}
		}

		/// <summary>
		/// A member's copy of the raid battle: both teams' picks (ids 1.., tiles 0..; the member's own
		/// by key, the other's without), then the stage's monsters.
		/// </summary>
		static StageBattle Units(Room room, ushort stage, int team)
		{
			StageBattle b = new StageBattle { StageId = stage };
			b.AddUnits(new ServerAccount(), null);
			List<BattleUnit> monsters = b.Monsters.ToList();
			b.Units.Clear();
			for (int t = 0; t < 2; ++t)
				foreach (Pick k in room.Members[t].Picks)
				{
					OwnedHero h = t == team ? room.Members[t].Session.Account.Hero(k.Key) : null;
					BattleUnit u = StageBattle.HeroUnit(b.Units.Count + 1, h == null ? 0 : k.Key, k.Hero, (byte)k.Level, h == null ? null : h.Skills);
					u.Team = (byte)t;
					u.Tile = (ushort)b.Units.Count;
					b.Units.Add(u);
				}
			foreach (BattleUnit u in monsters)
				u.Id = b.Units.Count + 1 + monsters.IndexOf(u);
			b.Units.AddRange(monsters);
			return b;
		}

		/// <summary>
		/// The start or a turn of a raid battle, by the plain loop: the start's reply, then the end
		/// (HeroStageHandlers' end, the stage's result on a win) or the next turn, which the server
		/// plays for a monster and for the other member's hero. False for a session not in a raid battle.
		/// </summary>
		static bool RaidTurn(Session s, bool start)
		{
			ServerAccount a = s.Account;
			if (a == null)
				return false;
			lock (a)
			{
				StageBattle b = a.Battle;
				int team;
				if (b == null || b.Ended || !battles.TryGetValue(b, out team) || start == b.Started)
					return false;
				s.Received((ushort)(start ? CLIENT_PROTOCOL.C2S_BATTLE_START : CLIENT_PROTOCOL.C2S_BATTLE_TURN), "raid");
				if (start)
				{
					b.Started = true;
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_START).W(Wire.OK), "ok");
				}
				if (b.Won || b.Lost)
				{
					battles.Remove(b);
					HeroStageHandlers.EndBattle(s, a, b);
					return true;
				}
				BattleUnit u = b.NextTurn();
				HeroStageHandlers.SendTurnTable(s, b);
				if (!u.IsHero || u.Team != team)
					HeroStageHandlers.AutoAct(s, b, u);
				return true;
			}
		}

		/// <summary>
		/// The leader's mode change (330): the room made public, or the member forced out, who is told
		/// it is banned (300, 6).
		/// </summary>
		static void ChangeMode(Session s, PacketRecv p)
		{
			sbyte flag = 0;
			p.parse(ref flag);
			_SM_REP_RAID_CHAGE_MODE_FLAG.FLAG kind = (_SM_REP_RAID_CHAGE_MODE_FLAG.FLAG)flag;
			s.Received(RaidManager.CM_QRY_RAID_CHAGE_MODE, kind.ToString());
			lock (rooms)
			{
				int team;
				Room room = RoomOf(s, out team);
				_SM_REP_RAID_CHAGE_MODE_FLAG.FLAG result = room == null ? _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.INVALID_ROOM
					: team != (int)TeamMember.FLAG.LEADER ? _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.NOT_LEADER
					: kind == _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.MEMBER_FORCE_OUT && room.Members[1] == null ? _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.MEMBER_EMPTY
					: kind == _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.CHAGED_PUBLIC_ROOM || kind == _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.MEMBER_FORCE_OUT ? kind
					: _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.UNKNOWN_ERROR;
				if (result == _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.CHAGED_PUBLIC_ROOM)
					room.IsPublic = 1;
				if (result == _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.MEMBER_FORCE_OUT)
				{
					Session member = room.Members[1].Session;
					room.Members[1] = null;
					room.Members[0].Ready = false;
					member.Send(Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_RAID_MATCH).W((sbyte)6), "banned from room " + room.Number);
				}
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_RAID_CHAGE_MODE).W((sbyte)result), result.ToString());
			}
		}

		static void Exit(Session s, PacketRecv p)
		{
			s.Received(RaidManager.CM_QRY_RAID_EXIT, "");
			LeaveRoom(s);
		}

		/// <summary>The session leaves its room: on its exit, and when its connection closes, so that no room outlives its members.</summary>
		public static void LeaveRoom(Session s)
		{
			lock (rooms)
				Leave(s);
		}

		/// <summary>
		/// A raid invitation accepted (sbyte flag, long inviter, uint raid, uint room): the player
		/// joins the room as by its number. Other invitation flags go to the social handler.
		/// </summary>
		static void AcceptInvitation(Session s, PacketRecv p, RequestHandler other)
		{
			sbyte flag = 0;
			long friend = 0;
			uint raid = 0, number = 0;
			p.parse(ref flag);
			p.parse(ref friend);
			p.parse(ref raid);
			p.parse(ref number);
			if ((_CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG)flag != _CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG.ACCEPT_RAID)
			{
				if (other != null)
					other(s, new PacketRecv(Wire.Packet(ArenaManager.CM_QRY_INVITE_FRIEND_BATTLE).W(flag).W(friend).W(raid).W(number).ToArray()));
				return;
			}
			s.Received(ArenaManager.CM_QRY_INVITE_FRIEND_BATTLE, "ACCEPT_RAID friend=" + friend + " raid=" + raid + " room=" + number);
			RaidMatch(s, new PacketRecv(Wire.Packet((int)CLIENT_PROTOCOL.CM_QRY_RAID_MATCH)
				.W((sbyte)_CM_QRY_RAID_MATCH_FLAG.FLAG.ROOM_NUMBER_ENTER).W(raid).W(number).W((sbyte)0).ToArray()));
		}

		#endregion
	}
}
