// Stand-in game server: the requests of mail receipts, friend battle invitations, friends, chat,
// achievements and attendance (the arena's: ArenaHandlers.cs). Each reply is written in the order the
// client's handler parses it (MailSystemManager, ArenaManager, FriendManager, FriendsUserInfoPopupManager,
// FriendRequestItemController, GlobalChattingManager, AchievementPopupManager, AccountDataManager).
// The other players are the ones the account file names (friend, recommend, request, requested)
// and the other accounts logged in to this server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Client_Header;
using ClientNetwork;

namespace GameServer
{
	public static class SocialHandlers
	{
		const int MaxFriends = 50, MaxSentRequests = 50;
		const string AchievementTable = "Achievement/Achievement.txt", AttendanceTable = "Account/Attendance_Check.txt",
			HeroTable = "Hero/Hero.txt";

		/// <summary>Logged-in accounts by uid, for chat and invitations between them.</summary>
		static readonly Dictionary<long, Session> online = new Dictionary<long, Session>();

		public static void Register(Dictionary<ushort, RequestHandler> h)
		{
			h[(ushort)CLIENT_PROTOCOL.C2S_MAIL_SINGLE_RECEIPT] = MailSingleReceipt;
			h[(ushort)CLIENT_PROTOCOL.C2S_MAIL_MULTI_RECEIPT] = MailMultiReceipt;

			h[ArenaManager.CM_QRY_INVITE_FRIEND_BATTLE] = InviteFriendBattle;

			h[(ushort)PROTOCOL.FRIEND_DELETE_REQ] = FriendDelete;
			h[(ushort)PROTOCOL.FR_REQ_DELETE_REQ] = FriendRequestRefuse;
			h[(ushort)PROTOCOL.COMMUNITY_ACCEPT_REQ] = FriendRequestAccept;
			h[(ushort)PROTOCOL.COMMUNITY_ADD_FRIEND_REQ] = FriendRequest;
			h[(ushort)PROTOCOL.COMMUNITY_CM_QRY_REQUEST_CANCEL] = FriendRequestCancel;
			h[(ushort)PROTOCOL.COMMUNITY_CM_QRY_USER_SEARCH] = FriendSearch;
			h[(ushort)PROTOCOL.COMMUNITY_GET_SIMPLE_INFO_REQ] = FriendSimpleInfo;
			h[(ushort)PROTOCOL.COMMUNITY_REFRESH_COMMON_INFO_REQ] = FriendRefresh;

			h[(ushort)Command.GLOBAL_CHAT_CHANNEL_REQ] = ChatChannelJoin;
			h[(ushort)Command.GLOBAL_CHAT_MSG_REQ] = Chat;
			h[(ushort)Command.GLOBAL_CHAT_SPECIFIC_REQ] = RoomChat;

			h[(ushort)COMMAND_CLIENT.ACHIEVEMENT_CLEAR_REQ] = AchievementReward;

			// Pushes that belong to the login and the lobby enter, sent around their own replies.
			Chain(h, (ushort)EN_NETWORK.REQ.LOAD_INFO_DONE, LoadInfoDone, null);
			Chain(h, (ushort)FUNCTION.USER_LIST, null, LobbyEntered);
		}

		/// <summary>Runs before and after the handler already registered for the id.</summary>
		static void Chain(Dictionary<ushort, RequestHandler> h, ushort id, Action<Session> before, Action<Session> after)
		{
			RequestHandler inner;
			h.TryGetValue(id, out inner);
			h[id] = (s, p) =>
			{
				if (before != null && s.Account != null)
					before(s);
				if (inner != null)
					inner(s, p);
				if (after != null && s.Account != null)
					after(s);
			};
		}

		static string Flag(EN_MESSAGE_FLAG.FLAG flag)
		{
			return flag == EN_MESSAGE_FLAG.FLAG.MSG_OK ? "ok" : flag.ToString();
		}

		#region Login and lobby pushes

		/// <summary>
		/// Before the LOAD_INFO_DONE reply: the day's attendance (once a day: the count moves on, the
		/// day's reward of the attendance table comes as a new mail and the check is pushed with
		/// state 1), then the achievement list.
		/// </summary>
		static void LoadInfoDone(Session s)
		{
			ServerAccount a = s.Account;
			lock (online)
				online[a.Uid] = s;

			lock (a)
			{
				SocialState st = a.Social;
				DateTime today = DateTime.UtcNow.Date;
				if (st.LastAttendance != today)
				{
					List<Dictionary<string, string>> days = SocialTables.Rows(AttendanceTable)
						.Where(r => SocialTables.Int(r, "ATTENDANCE_CHECK_ACCOUNT") == a.AttendanceType).ToList();
					if (st.LastAttendance != DateTime.MinValue && days.Count > 0)
						a.AttendanceCount = (byte)(a.AttendanceCount % days.Count + 1);
					st.LastAttendance = today;

					Dictionary<string, string> day = days.FirstOrDefault(r => SocialTables.Int(r, "XDAYCOUNT") == a.AttendanceCount);
					if (day != null)
						AddMail(s, a, (byte)TypeMAIL.MAIL.ATTENDANCE, (byte)SocialTables.Int(day, "REWARD_TYPE"),
							(ushort)SocialTables.Int(day, "REWARD_VALUE"), (uint)SocialTables.Int(day, "COUNT"));
					s.Send(Wire.Packet((int)EN_NETWORK.ACK.ATTENDANCE_CHECK).W(Wire.OK).W(a.AttendanceType).W(a.AttendanceCount).W((byte)1),
						"attendance day " + a.AttendanceCount);
					// Counted for today: the next login's check shows no new stamp.
					a.AttendanceState = 0;
				}

				List<AchievementRow> rows = Achievements(a);
				PacketSend list = Wire.Packet((int)CLIENT_PROTOCOL.S2C_ACHIEVEMENT_LIST).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK)
					.W((byte)1).W((ushort)rows.Count);
				foreach (AchievementRow r in rows)
					list.W(r.Key).W((byte)(r.Rewarded ? 1 : 0)).W((ushort)Math.Min(r.Progress, ushort.MaxValue));
				s.Send(list, rows.Count + " achievements");
			}
		}

		/// <summary>After the lobby enter: the chat channel the account is in, and the friend mark when requests wait.</summary>
		static void LobbyEntered(Session s)
		{
			ServerAccount a = s.Account;
			lock (a)
			{
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_CHANNEL_JOIN).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK).W((ushort)a.Social.ChatChannel),
					"channel " + a.Social.ChatChannel);
				if (a.ReceivedRequests.Count > 0)
					s.Send(Wire.Packet((int)PROTOCOL.COMMUNITY_SC_NOT_NEW_COMMUNITY_INFO).W((byte)1), a.ReceivedRequests.Count + " friend requests wait");
			}
		}

		#endregion

		#region Rewards

		/// <summary>A new mail in the mailbox, pushed as S2C_MAIL_NEW_INSERT (short result, then the mail as in the list).</summary>
		static void AddMail(Session s, ServerAccount a, byte type, byte category, ushort id, uint count)
		{
			MailEntry m = new MailEntry { Key = a.NewKey(), Type = type, Category = category, ItemId = id, Count = count };
			m.Expire = Wire.Now() + m.Days * 86400;
			a.Mails.Add(m);
			s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_MAIL_NEW_INSERT).W(Wire.OK).W(m.Key).W(m.Type).W(m.Category).W(m.ItemId).W(m.Count).W(m.Expire),
				"mail " + m.Key + ": reward type " + category + " id " + id + " x" + count);
		}

		/// <summary>
		/// Adds a reward (TypeREWARDTYPE category, table id, count) to the account and pushes the
		/// update the client keeps it with: the currency's new value, each new hero or item, the
		/// material's new count. Tickets and points the client keeps no counter for are only kept here.
		/// </summary>
		static void Grant(Session s, ServerAccount a, byte category, ushort id, uint count)
		{
			int n = (int)Math.Min(count, int.MaxValue);
			switch ((TypeREWARDTYPE.REWARD_TYPE)category)
			{
			case TypeREWARDTYPE.REWARD_TYPE.GOLD:
				a.Gold += n;
				s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_GOLD).W(Wire.OK).W(a.Gold), "gold=" + a.Gold);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.GARNET:
				a.Garnet += n;
				s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_GARNET).W(Wire.OK).W(a.Garnet), "garnet=" + a.Garnet);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.GOLD_DIA_EVENT:
				a.FreeGarnet += n;
				s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_FREEGARNET).W(Wire.OK).W(a.FreeGarnet), "freegarnet=" + a.FreeGarnet);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.CRYSTAL_COIN:
				a.Crystal += n;
				s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_CRYSTAL).W(Wire.OK).W(a.Crystal), "crystal=" + a.Crystal);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.FRIENDSHIP_POINT:
				a.FriendshipPoint = (short)Math.Min(a.FriendshipPoint + n, HeaderDefine.FRIENDSHIP_POINT_MAX);
				s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_FRIENDSHIP_POINT).W(Wire.OK).W(a.FriendshipPoint), "friendship=" + a.FriendshipPoint);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.PVP_COIN:
				a.ArenaCoin += n;
				s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_ARENA_COIN).W(Wire.OK).W(a.ArenaCoin), "arenacoin=" + a.ArenaCoin);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.STAGEKEY:
				a.Mandolin = (short)Math.Min(a.Mandolin + n, short.MaxValue);
				s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_MANDOLIN).W(Wire.OK).W(a.Mandolin).W(a.MaxMandolin).W(a.KeyChargeSeconds), "mandolin=" + a.Mandolin);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.EQUIPMENT:
				for (int i = 0; i < n; ++i)
				{
					OwnedItem item = new OwnedItem { Key = a.NewKey(), TableId = id };
					a.Items.Add(item);
					PacketSend p = Wire.Packet((int)EN_NETWORK.ACK.INSERT_ITEM_INFO).W(Wire.OK);
					LoginHandlers.WriteItem(p, item);
					s.Send(p, "item " + item.Key + " (" + id + ")");
				}
				break;
			case TypeREWARDTYPE.REWARD_TYPE.MATERIAL:
			{
				uint held;
				a.Materials.TryGetValue((short)id, out held);
				a.Materials[(short)id] = held + count;
				s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_MATERIAL_INFO).W(Wire.OK).W((short)id).W(held + count), "material " + id + " x" + (held + count));
				break;
			}
			case TypeREWARDTYPE.REWARD_TYPE.HERO:
				for (int i = 0; i < n; ++i)
				{
					OwnedHero hero = NewHero(a, (short)id);
					a.Heroes.Add(hero);
					PacketSend p = Wire.Packet((int)EN_NETWORK.ACK.INSERT_HERO_INFO).W(Wire.OK);
					LoginHandlers.WriteHero(p, hero);
					s.Send(p, "hero " + hero.Key + " (" + id + ")");
				}
				break;
			default:
			{
				long held;
				a.Social.OtherCurrencies.TryGetValue(category, out held);
				a.Social.OtherCurrencies[category] = held + count;
				Wire.Log("   reward type " + category + " id " + id + " +" + count + " (kept by the server)");
				break;
			}
			}
		}

		/// <summary>A hero at level 1 with the star ranks and skills its Hero table row gives.</summary>
		static OwnedHero NewHero(ServerAccount a, short tableId)
		{
			OwnedHero h = new OwnedHero { Key = a.NewKey(), TableId = tableId };
			Dictionary<string, string> row = SocialTables.Find(HeroTable, tableId);
			if (row != null)
			{
				h.Star = (byte)Math.Max(1, SocialTables.Int(row, "STARRANK"));
				h.MaxStar = (byte)Math.Max(h.Star, SocialTables.Int(row, "HERO_MaxStarRank"));
				h.Skills = new[] { "HERO_PASSIVE01", "HERO_ACTIVE02", "HERO_PASSIVE02", "HERO_PASSIVE03" }
					.Select(c => (ushort)SocialTables.Int(row, c)).ToArray();
			}
			return h;
		}

		#endregion

		#region Mail

		/// <summary>long mail key in; the reward's updates, then short result and the key out.</summary>
		static void MailSingleReceipt(Session s, PacketRecv p)
		{
			long key = 0;
			p.parse(ref key);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_MAIL_SINGLE_RECEIPT, "mail=" + key);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				MailEntry m = a.Mails.FirstOrDefault(x => x.Key == key);
				EN_MESSAGE_FLAG.FLAG flag = m == null ? EN_MESSAGE_FLAG.FLAG.MSG_NOT_FIND
					: m.Expire <= Wire.Now() ? EN_MESSAGE_FLAG.FLAG.MSG_EXPIRED : EN_MESSAGE_FLAG.FLAG.MSG_OK;
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_MAIL_SINGLE_RECEIPT).W((short)flag);
				if (flag == EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					a.Mails.Remove(m);
					Grant(s, a, m.Category, m.ItemId, m.Count);
					reply.W(key);
				}
				else if (m != null)
					a.Mails.Remove(m);
				s.Send(reply, Flag(flag));
			}
		}

		/// <summary>
		/// byte count and that many mail keys in. The currency mails among them (the kinds
		/// MailSystemManager claims together) are claimed; short result, byte count, their keys out.
		/// </summary>
		static void MailMultiReceipt(Session s, PacketRecv p)
		{
			byte count = 0;
			p.parse(ref count);
			List<long> keys = new List<long>();
			for (int i = 0; i < count; ++i)
				keys.Add(p.parse<long>());
			s.Received((ushort)CLIENT_PROTOCOL.C2S_MAIL_MULTI_RECEIPT, count + " mails");
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				uint now = Wire.Now();
				List<long> claimed = new List<long>();
				foreach (long key in keys.Distinct())
				{
					MailEntry m = a.Mails.FirstOrDefault(x => x.Key == key);
					TypeCOSTTYPE.COST_TYPE cost = TypeCOSTTYPE.COST_TYPE.MAX;
					if (m == null || m.Expire <= now || !MailSystemManager.GetCurrencyType(m.Category, ref cost))
						continue;
					a.Mails.Remove(m);
					Grant(s, a, m.Category, m.ItemId, m.Count);
					claimed.Add(key);
				}

				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_MAIL_MULTI_RECEIPT).W(Wire.OK).W((byte)claimed.Count);
				foreach (long key in claimed)
					reply.W(key);
				s.Send(reply, claimed.Count + " claimed");
			}
		}

		#endregion

		#region Friend battle invitations

		/// <summary>
		/// sbyte flag, long friend account, uint raid, uint room. An invitation (or its withdrawal)
		/// reaches the invited account when it is logged in here, as SM_REP_INVITE_FRIEND_BATTLE
		/// (flag, inviter, inviter's name, raid, room); the inviter gets no reply.
		/// </summary>
		static void InviteFriendBattle(Session s, PacketRecv p)
		{
			sbyte flag = 0;
			long friend = 0;
			uint raid = 0, room = 0;
			p.parse(ref flag);
			p.parse(ref friend);
			p.parse(ref raid);
			p.parse(ref room);
			_CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG kind = (_CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG)flag;
			s.Received(ArenaManager.CM_QRY_INVITE_FRIEND_BATTLE, kind + " friend=" + friend + " raid=" + raid + " room=" + room);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			long target;
			lock (a)
			{
				if (kind == _CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG.CANCEL && friend == 0)
					friend = a.Social.InvitedUid;
				else if (kind != _CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG.ACCEPT_RAID)
					a.Social.InvitedUid = friend;
				target = friend;
			}
			Session other;
			lock (online)
				online.TryGetValue(target, out other);
			if (other == null || other == s || kind == _CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG.ACCEPT_RAID)
			{
				Wire.Log("   " + kind + ": account " + target + " is not logged in here, nothing to deliver");
				return;
			}
			other.Send(Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_INVITE_FRIEND_BATTLE).W(flag).W(a.Uid).W(a.Nickname).W(raid).W(room),
				kind + " from " + a.Nickname);
		}

		#endregion

		#region Friends

		/// <summary>Relation byte of FriendManager: 1 friend, 2 request received, 3 request sent, 0 none.</summary>
		static FriendEntry FindPlayer(ServerAccount a, Func<FriendEntry, bool> match, out byte relation)
		{
			List<FriendEntry>[] lists = { a.Friends, a.ReceivedRequests, a.SentRequests, a.Recommended };
			byte[] relations = { 1, 2, 3, 0 };
			for (int i = 0; i < lists.Length; ++i)
			{
				FriendEntry f = lists[i].FirstOrDefault(match);
				if (f != null)
				{
					relation = relations[i];
					return f;
				}
			}
			relation = 0;
			return null;
		}

		/// <summary>Another account logged in here that matches, or null.</summary>
		static ServerAccount OnlineAccount(ServerAccount a, Func<ServerAccount, bool> match)
		{
			return Online().Select(o => o.Account).FirstOrDefault(o => o != null && o != a && match(o));
		}

		/// <summary>An account as the other players' lists show it.</summary>
		static FriendEntry Entry(ServerAccount o)
		{
			if (o == null)
				return null;
			lock (o)
			{
				OwnedHero leader = o.Heroes.FirstOrDefault(h => h.Key == o.LeaderKey);
				return new FriendEntry
				{
					Uid = o.Uid, Vid = o.Vid, Level = (ushort)o.Level, Nickname = o.Nickname, PvpScore = o.Social.ArenaScore, Online = 1,
					Channel = (int)o.Social.ChatChannel, LastLogin = Wire.Now(), LeaderHero = leader == null ? (ushort)0 : (ushort)leader.TableId,
					LeaderStar = leader == null ? (byte)1 : leader.Star, LeaderLevel = leader == null ? (byte)1 : leader.Level,
				};
			}
		}

		/// <summary>
		/// When the account uid is logged in here: where the check passes, the account a goes into its
		/// list and its refresh's new entries, and the friend mark is pushed to it.
		/// </summary>
		static void Deliver(ServerAccount a, long uid, Func<SocialState, bool> check, Func<SocialState, List<FriendEntry>> list, Func<SocialState, List<FriendEntry>> added)
		{
			Session other = Online().FirstOrDefault(o => o.Account != null && o.Account != a && o.Account.Uid == uid);
			if (other == null)
				return;
			FriendEntry entry = Entry(a);
			lock (other.Account)
			{
				SocialState st = other.Account.Social;
				if (!check(st))
					return;
				list(st).Add(entry);
				added(st).Add(entry);
			}
			other.Send(Wire.Packet((int)PROTOCOL.COMMUNITY_SC_NOT_NEW_COMMUNITY_INFO).W((byte)1), "news from " + a.Nickname);
		}

		/// <summary>ushort result, then uid, vid, level, nickname, score, leader hero, its stars and level, relation.</summary>
		static void SendUserInfo(Session s, ServerAccount a, int id, FriendEntry f, byte relation, string what)
		{
			if (f == null)
			{
				s.Send(Wire.Packet(id).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_NOT_FIND), what + ": " + EN_MESSAGE_FLAG.FLAG.MSG_NOT_FIND);
				return;
			}
			s.Send(Wire.Packet(id).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK).W(f.Uid).W(f.Vid).W(f.Level).W(f.Nickname).W(f.PvpScore)
				.W(f.LeaderHero).W(f.LeaderStar).W(f.LeaderLevel).W(relation), f.Nickname + " relation=" + relation);
		}

		static void FriendSearch(Session s, PacketRecv p)
		{
			string name = p.parse();
			s.Received((ushort)PROTOCOL.COMMUNITY_CM_QRY_USER_SEARCH, "\"" + name + "\"");
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				byte relation;
				FriendEntry f = FindPlayer(a, x => string.Equals(x.Nickname, name, StringComparison.OrdinalIgnoreCase), out relation)
					?? Entry(OnlineAccount(a, o => string.Equals(o.Nickname, name, StringComparison.OrdinalIgnoreCase)));
				SendUserInfo(s, a, PROTOCOL.COMMUNITY_CM_QRY_USER_SEARCH_ANSWER, f, relation, name);
			}
		}

		static void FriendSimpleInfo(Session s, PacketRecv p)
		{
			long uid = p.parse<long>();
			s.Received((ushort)PROTOCOL.COMMUNITY_GET_SIMPLE_INFO_REQ, "uid=" + uid);
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				byte relation;
				FriendEntry f = FindPlayer(a, x => x.Uid == uid, out relation) ?? Entry(OnlineAccount(a, o => o.Uid == uid));
				SendUserInfo(s, a, PROTOCOL.COMMUNITY_GET_SIMPLE_INFO_ACK, f, relation, "uid " + uid);
			}
		}

		/// <summary>
		/// Removes a player from one of the account's lists: ushort result, then the uid. The player's own
		/// account (where the server keeps it) loses the account from its other list.
		/// </summary>
		static void RemoveFrom(Session s, PacketRecv p, ushort id, int replyId, Func<ServerAccount, List<FriendEntry>> list,
			Func<ServerAccount, List<FriendEntry>> otherList, Func<SocialState, List<long>> otherGone)
		{
			long uid = p.parse<long>();
			s.Received(id, "uid=" + uid);
			ServerAccount a = s.Account;
			if (a == null)
				return;
			FriendEntry f;
			lock (a)
			{
				f = list(a).FirstOrDefault(x => x.Uid == uid);
				if (f == null)
				{
					s.Send(Wire.Packet(replyId).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_ALREADY_DELETED), EN_MESSAGE_FLAG.FLAG.MSG_ALREADY_DELETED.ToString());
					return;
				}
				list(a).Remove(f);
				s.Send(Wire.Packet(replyId).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK).W(uid), f.Nickname + " removed");
			}
			ServerAccount o = s.Accounts.Find(f.Vid);
			if (o == null || o.Uid != uid)
				return;
			Session other = Online().FirstOrDefault(x => x.Account == o);
			lock (o)
			{
				if (otherList(o).RemoveAll(x => x.Uid == a.Uid) == 0)
					return;
				o.Social.NewFriends.RemoveAll(x => x.Uid == a.Uid);
				o.Social.NewRequests.RemoveAll(x => x.Uid == a.Uid);
				// Logged in here, its next refresh takes the account off its list, as it adds an accepted friend.
				if (other == null)
					return;
				otherGone(o.Social).Add(a.Uid);
			}
			other.Send(Wire.Packet((int)PROTOCOL.COMMUNITY_SC_NOT_NEW_COMMUNITY_INFO).W((byte)1), "news from " + a.Nickname);
		}

		static void FriendDelete(Session s, PacketRecv p)
		{
			RemoveFrom(s, p, (ushort)PROTOCOL.FRIEND_DELETE_REQ, PROTOCOL.FRIEND_DELETE_ACK, a => a.Friends, o => o.Friends, st => st.GoneFriends);
		}

		static void FriendRequestRefuse(Session s, PacketRecv p)
		{
			RemoveFrom(s, p, (ushort)PROTOCOL.FR_REQ_DELETE_REQ, PROTOCOL.FR_REQ_DELETE_ACK, a => a.ReceivedRequests, o => o.SentRequests, st => st.GoneSentRequests);
		}

		static void FriendRequestCancel(Session s, PacketRecv p)
		{
			RemoveFrom(s, p, (ushort)PROTOCOL.COMMUNITY_CM_QRY_REQUEST_CANCEL, PROTOCOL.COMMUNITY_CM_QRY_REQUEST_CANCEL_ANSWER, a => a.SentRequests,
				o => o.ReceivedRequests, st => st.GoneRequests);
		}

		/// <summary>
		/// A received request accepted: the player becomes a friend; ushort result and the friend
		/// as in the friend list. A request no longer there, or a full friend list, answers its
		/// error with the uid, and the request is dropped.
		/// </summary>
		static void FriendRequestAccept(Session s, PacketRecv p)
		{
			long uid = p.parse<long>();
			s.Received((ushort)PROTOCOL.COMMUNITY_ACCEPT_REQ, "uid=" + uid);
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				FriendEntry f = a.ReceivedRequests.FirstOrDefault(x => x.Uid == uid);
				EN_MESSAGE_FLAG.FLAG flag = f == null ? EN_MESSAGE_FLAG.FLAG.MSG_RESULT_ERR_9_FRIEND_IS_DISABLED
					: a.Friends.Count >= MaxFriends ? EN_MESSAGE_FLAG.FLAG.MSG_RESULT_ERR_1_NORMAL : EN_MESSAGE_FLAG.FLAG.MSG_OK;
				if (f != null)
					a.ReceivedRequests.Remove(f);
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(Wire.Packet(PROTOCOL.COMMUNITY_ACCEPT_ACK).W((ushort)flag).W(uid), flag.ToString());
					return;
				}
				a.Friends.Add(f);
				// The requester (when logged in here) has its request answered: a friend instead of a sent request.
				Deliver(a, uid, st =>
				{
					st.Owner.SentRequests.RemoveAll(x => x.Uid == a.Uid);
					return !st.Owner.Friends.Any(x => x.Uid == a.Uid);
				}, st => st.Owner.Friends, st => st.NewFriends);
				s.Send(Wire.Packet(PROTOCOL.COMMUNITY_ACCEPT_ACK).W((ushort)flag).W(f.Uid).W(f.Vid).W(f.Level).W(f.Nickname).W(f.PvpScore)
					.W(f.LeaderHero).W(f.LeaderStar).W(f.LeaderLevel).W(f.Online).W(f.Channel).W(f.LastLogin).W(f.Accompanied), f.Nickname + " is a friend");
			}
		}

		/// <summary>A friend request to a known player or one logged in here (who gets it as a received request): ushort result, uid, vid, level, nickname.</summary>
		static void FriendRequest(Session s, PacketRecv p)
		{
			long uid = p.parse<long>();
			s.Received((ushort)PROTOCOL.COMMUNITY_ADD_FRIEND_REQ, "uid=" + uid);
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				byte relation;
				FriendEntry f = FindPlayer(a, x => x.Uid == uid, out relation) ?? Entry(OnlineAccount(a, o => o.Uid == uid));
				EN_MESSAGE_FLAG.FLAG flag = f == null ? EN_MESSAGE_FLAG.FLAG.MSG_NOT_FIND
					: relation == 1 ? EN_MESSAGE_FLAG.FLAG.MSG_ALREADY_EXISTS_FRIEND
					: relation == 2 ? EN_MESSAGE_FLAG.FLAG.MSG_ALREADY_EXISTS_FRIEND_RECEIVED_REQUEST
					: relation == 3 ? EN_MESSAGE_FLAG.FLAG.MSG_RESULT_FLAG_FRIEND_ALREADY_GIVEN_REQUEST
					: a.SentRequests.Count >= MaxSentRequests ? EN_MESSAGE_FLAG.FLAG.MSG_RESULT_ERR_17_FRIEND_MY_REQUEST_FULL
					: EN_MESSAGE_FLAG.FLAG.MSG_OK;
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(Wire.Packet(PROTOCOL.COMMUNITY_ADD_FRIEND_ACK).W((ushort)flag), flag.ToString());
					return;
				}
				a.SentRequests.Add(f);
				Deliver(a, uid, st => !st.Owner.ReceivedRequests.Any(x => x.Uid == a.Uid), st => st.Owner.ReceivedRequests, st => st.NewRequests);
				s.Send(Wire.Packet(PROTOCOL.COMMUNITY_ADD_FRIEND_ACK).W((ushort)flag).W(f.Uid).W(f.Vid).W(f.Level).W(f.Nickname), "request to " + f.Nickname);
			}
		}

		/// <summary>
		/// ushort result, server time, then the changes since the lists were sent: the live fields
		/// of every friend and received request (score, online, channel, last login), as deletions
		/// the friends, received and sent requests that other accounts logged in here have removed
		/// (their friend deletes, request cancels and rejections), and as additions the friends and
		/// requests that they have made since the last refresh (their acceptances and requests).
		/// </summary>
		static void FriendRefresh(Session s, PacketRecv p)
		{
			s.Received((ushort)PROTOCOL.COMMUNITY_REFRESH_COMMON_INFO_REQ, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				SocialState st = a.Social;
				PacketSend reply = Wire.Packet(PROTOCOL.COMMUNITY_REFRESH_COMMON_INFO_ACK).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK).W(Wire.Now());
				foreach (List<FriendEntry> list in new[] { a.Friends, a.ReceivedRequests })
				{
					List<FriendEntry> added = list == a.Friends ? st.NewFriends : st.NewRequests;
					List<long> gone = list == a.Friends ? st.GoneFriends : st.GoneRequests;
					List<FriendEntry> known = list.Where(f => !added.Contains(f)).ToList();
					reply.W((ushort)known.Count);
					foreach (FriendEntry f in known)
						reply.W(f.Uid).W(f.PvpScore).W(f.Online).W(f.Channel).W(f.LastLogin);
					reply.W((ushort)gone.Count);
					foreach (long uid in gone)
						reply.W(uid);
					reply.W((ushort)added.Count);
					foreach (FriendEntry f in added)
					{
						reply.W(f.Uid).W(f.Vid).W(f.Level).W(f.Nickname).W(f.PvpScore);
						if (list == a.Friends)
							reply.W(f.LeaderHero).W(f.LeaderStar).W(f.LeaderLevel);
						reply.W(f.Online).W(f.Channel).W(f.LastLogin);
						if (list == a.Friends)
							reply.W(f.Accompanied);
					}
				}
				reply.W((ushort)st.GoneSentRequests.Count);
				foreach (long uid in st.GoneSentRequests)
					reply.W(uid);
				s.Send(reply, a.Friends.Count + " friends (" + st.NewFriends.Count + " new, " + st.GoneFriends.Count + " gone), " + a.ReceivedRequests.Count
					+ " requests (" + st.NewRequests.Count + " new, " + st.GoneRequests.Count + " gone), " + st.GoneSentRequests.Count + " sent requests gone");
				st.NewFriends.Clear();
				st.NewRequests.Clear();
				st.GoneFriends.Clear();
				st.GoneRequests.Clear();
				st.GoneSentRequests.Clear();
			}
		}

		#endregion

		#region Chat

		/// <summary>uint channel in; ushort result, ushort channel out.</summary>
		static void ChatChannelJoin(Session s, PacketRecv p)
		{
			uint channel = p.parse<uint>();
			s.Received((ushort)Command.GLOBAL_CHAT_CHANNEL_REQ, "channel " + channel);
			ServerAccount a = s.Account;
			if (a == null)
				return;
			if (channel < GlobalChattingManager.MIN_CHANNEL || channel > GlobalChattingManager.MAX_CHANNEL)
			{
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_CHANNEL_JOIN).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_CHANNEL_NOT_FIND), EN_MESSAGE_FLAG.FLAG.MSG_CHANNEL_NOT_FIND.ToString());
				return;
			}
			lock (a)
				a.Social.ChatChannel = channel;
			s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_CHANNEL_JOIN).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK).W((ushort)channel), "channel " + channel);
		}

		static List<Session> Online()
		{
			lock (online)
				return online.Values.ToList();
		}

		/// <summary>
		/// byte tab (GlobalChattingManager.CHAT_TAB), string sender or whisper target, string text.
		/// A channel message goes to every account logged in here in the sender's channel, the
		/// sender too (ushort result, byte chat type, name, text). A whisper comes back to the
		/// sender with the target's name, and reaches the target when it is logged in here; a
		/// target that is neither logged in nor known to the account is answered with an error.
		/// </summary>
		static void Chat(Session s, PacketRecv p)
		{
			byte tab = p.parse<byte>();
			string name = p.parse();
			string text = p.parse();
			s.Received((ushort)Command.GLOBAL_CHAT_MSG_REQ, (GlobalChattingManager.CHAT_TAB)tab + " " + name + ": " + text);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			string sender;
			uint channel;
			byte relation;
			FriendEntry known;
			lock (a)
			{
				sender = a.Nickname;
				channel = a.Social.ChatChannel;
				known = FindPlayer(a, f => f.Nickname == name, out relation);
			}
			Func<byte, string, PacketSend> message = (type, from) => Wire.Packet((int)CLIENT_PROTOCOL.S2C_CHAT)
				.W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK).W(type).W(from).W(text);

			if (tab == (byte)GlobalChattingManager.CHAT_TAB.WHISPER)
			{
				Session target = Online().FirstOrDefault(o => o != s && o.Account != null && o.Account.Nickname == name);
				if (target == null && known == null)
				{
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_CHAT).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_CHANNEL_PLAYER_NOT_FIND), "no player " + name);
					return;
				}
				byte whisper = (byte)EN_SERVER_COMMON.__CHAT_TYPE__.CHAT_TYPE_WHISPER;
				if (target != null)
					target.Send(message(whisper, sender), "whisper from " + sender);
				s.Send(message(whisper, name), "whisper to " + name);
				return;
			}

			byte normal = (byte)EN_SERVER_COMMON.__CHAT_TYPE__.CHAT_TYPE_NORMAL;
			List<Session> listeners = Online().Where(o => o != s && o.Account != null && o.Account.Social.ChatChannel == channel).ToList();
			foreach (Session o in listeners)
				o.Send(message(normal, sender), "channel " + channel);
			s.Send(message(normal, sender), "channel " + channel + ", " + (listeners.Count + 1) + " listening");
		}

		/// <summary>
		/// uint room, string text: the raid room's chat (the room number is its channel) or the arena
		/// match's. The sender shows its own line; the room's other member gets it (339: sbyte result,
		/// long uid, name, text); the match's opponent is played here, so its line is only logged. A
		/// channel that is neither the sender's room nor its match is answered INVALID_CHANNEL.
		/// </summary>
		static void RoomChat(Session s, PacketRecv p)
		{
			uint room = p.parse<uint>();
			string text = p.parse();
			List<Session> mates = RaidHandlers.RoomMates(s, room);
			s.Received((ushort)Command.GLOBAL_CHAT_SPECIFIC_REQ, "room " + room + ": " + text);
			ServerAccount a = s.Account;
			if (a == null)
				return;
			if (mates == null)
			{
				ArenaDraft match = a.Social.Draft;
				if (match != null && match.Channel == room)
					return;
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_RAID_CHAT).W((sbyte)_SM_REP_CHAT.SM_REP_CHAT.INVALID_CHANNEL).W(0L).W("").W(""), "not in room " + room);
				return;
			}
			foreach (Session o in mates)
				o.Send(Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_RAID_CHAT).W((sbyte)_SM_REP_CHAT.SM_REP_CHAT.OK).W(a.Uid).W(a.Nickname).W(text), "room " + room + " from " + a.Nickname);
		}

		#endregion

		#region Achievements

		/// <summary>
		/// The achievement rows the client shows, built on first use from the Achievement table: of
		/// each tab and division the rows of the lowest group, with the account file's progress.
		/// </summary>
		static List<AchievementRow> Achievements(ServerAccount a)
		{
			SocialState st = a.Social;
			if (st.Achievements == null)
			{
				st.Achievements = SocialTables.Rows(AchievementTable)
					.GroupBy(r => SocialTables.Int(r, "ACHIEVEMENT_TYPE") * 100000 + SocialTables.Int(r, "ACHIEVEMENT_DIVISION"))
					.SelectMany(g => g.Where(r => SocialTables.Int(r, "ACHIEVEMENT_GROUP") == g.Min(x => SocialTables.Int(x, "ACHIEVEMENT_GROUP"))))
					.Select(r => NewRow(st, (ushort)SocialTables.Int(r, "UID"))).ToList();
			}
			return st.Achievements;
		}

		static AchievementRow NewRow(SocialState st, ushort key)
		{
			uint progress;
			st.MissionProgress.TryGetValue(key, out progress);
			return new AchievementRow { Key = key, Progress = progress };
		}

		/// <summary>
		/// An action that achievement rows count was done (MOVE_TYPE, the page the row's go-to opens,
		/// names the action: ACHIEVEMENT_GOTO_LOAD a battle won, ACHIEVEMENT_GOTO_HERO a hero summoned):
		/// each unrewarded row of the account that counts it goes up by count, up to its table's
		/// ACHIEVEMENT_MAX, and its new progress is sent (ushort result, ushort id, ushort progress,
		/// byte rewarded).
		/// </summary>
		internal static void CountAchievements(Session s, ServerAccount a, TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE action, int count)
		{
			foreach (AchievementRow row in Achievements(a))
			{
				Dictionary<string, string> table = SocialTables.Find(AchievementTable, row.Key);
				if (row.Rewarded || table == null || SocialTables.Int(table, "MOVE_TYPE") != (int)action)
					continue;
				uint progress = Math.Min(row.Progress + (uint)count, (uint)SocialTables.Int(table, "ACHIEVEMENT_MAX"));
				if (progress <= row.Progress)
					continue;
				row.Progress = progress;
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_ACHIEVEMENT_INFO).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK)
					.W(row.Key).W((ushort)Math.Min(row.Progress, ushort.MaxValue)).W((byte)0), "achievement " + row.Key + " progress " + row.Progress);
			}
		}

		/// <summary>
		/// ushort achievement id in. A reached, unrewarded row gives its table reward; the row makes
		/// way for the next group of its tab and division, or stays as rewarded when there is none
		/// (as AchievementPopupManager redraws it). The reward's updates, then ushort result and the id.
		/// </summary>
		static void AchievementReward(Session s, PacketRecv p)
		{
			ushort key = p.parse<ushort>();
			s.Received((ushort)COMMAND_CLIENT.ACHIEVEMENT_CLEAR_REQ, "achievement " + key);
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				List<AchievementRow> rows = Achievements(a);
				AchievementRow row = rows.FirstOrDefault(r => r.Key == key);
				Dictionary<string, string> table = SocialTables.Find(AchievementTable, key);
				EN_MESSAGE_FLAG.FLAG flag = row == null || table == null ? EN_MESSAGE_FLAG.FLAG.MSG_ACHIEVEMENT_NO_DATA
					: row.Rewarded ? EN_MESSAGE_FLAG.FLAG.MSG_ACHIEVEMENT_ALREADY_COMPLETED
					: row.Progress < SocialTables.Int(table, "DISPLAY_VALUE") ? EN_MESSAGE_FLAG.FLAG.MSG_ACHIEVEMENT_SHOTAGE_PROGRESS
					: EN_MESSAGE_FLAG.FLAG.MSG_OK;
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_ACHIEVEMENT_COMPLETE).W((ushort)flag), flag.ToString());
					return;
				}

				Grant(s, a, (byte)SocialTables.Int(table, "REWARD_TYPE"), (ushort)SocialTables.Int(table, "REWARD_TABLE"), (uint)SocialTables.Int(table, "REWARD_VALUE"));
				int index = rows.IndexOf(row);
				rows.RemoveAt(index);
				List<AchievementRow> next = SocialTables.Rows(AchievementTable).Where(r =>
						SocialTables.Int(r, "ACHIEVEMENT_TYPE") == SocialTables.Int(table, "ACHIEVEMENT_TYPE")
						&& SocialTables.Int(r, "ACHIEVEMENT_DIVISION") == SocialTables.Int(table, "ACHIEVEMENT_DIVISION")
						&& SocialTables.Int(r, "ACHIEVEMENT_GROUP") == SocialTables.Int(table, "ACHIEVEMENT_GROUP") + 1)
					.Select(r => NewRow(a.Social, (ushort)SocialTables.Int(r, "UID"))).ToList();
				if (next.Count == 0)
					next.Add(new AchievementRow { Key = key, Progress = (uint)SocialTables.Int(table, "DISPLAY_VALUE"), Rewarded = true });
				rows.InsertRange(index, next);
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_ACHIEVEMENT_COMPLETE).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK).W(key), "rewarded");
			}
		}

		#endregion
	}
}
