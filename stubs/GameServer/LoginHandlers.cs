// Stand-in game server: the login flow. Each reply is written field by field in the order the
// client's handler parses it (AccountDataManager, AcquiredUnitList, ItemDataManager,
// ItemDataMaterialManager, MailSystemManager, StorePreloadManager, FriendManager, LaboratoryManager).
using System;
using System.Collections.Generic;
using System.Linq;
using ClientNetwork;

namespace GameServer
{
	public static class LoginHandlers
	{
		const int HeroesPerPacket = 100, ItemsPerPacket = 200, MaterialsPerPacket = 500;

		public static void Register(Dictionary<ushort, RequestHandler> h)
		{
			h[(ushort)EN_NETWORK.REQ.LOGIN] = Login;
			h[(ushort)EN_NETWORK.REQ.MAKENICKNAME] = MakeNickname;
			h[(ushort)EN_NETWORK.REQ.LOAD_INFO_DONE] = LoadInfoDone;
			h[(ushort)EN_NETWORK.REQ.PING] = Ping;
			h[(ushort)EN_NETWORK.REQ.CURRENCY_INFO] = CurrencyInfo;
			h[(ushort)EN_NETWORK.REQ.REFRESH_SERVER_TIME] = RefreshServerTime;
			h[(ushort)EN_NETWORK.REQ.SEND_UPDATE_MANDOLIN] = UpdateMandolin;
			h[(ushort)Client_Header.CLIENT_PROTOCOL.CM_QRY_HEARTBEAT] = Heartbeat;
		}

		/// <summary>
		/// vid, session token, guest byte, nation, device name, device id. An account without a
		/// nickname is told to make one; otherwise the login succeeds and the account is pushed.
		/// </summary>
		static void Login(Session s, PacketRecv p)
		{
			long vid = 0, did = 0;
			byte guest = 0;
			short nation = 0;
			p.parse(ref vid);
			string token = p.parse();
			p.parse(ref guest);
			p.parse(ref nation);
			string device = p.parse();
			p.parse(ref did);

			bool created;
			ServerAccount a = s.Accounts.Get(vid, out created);
			s.Account = a;
			s.Received((ushort)EN_NETWORK.REQ.LOGIN, "vid=" + vid + " guest=" + guest + " device=" + device + (created ? " (new account)" : ""));

			lock (a)
			{
				if (a.Nickname.Length == 0)
				{
					s.Send(Wire.Packet((int)EN_NETWORK.ACK.LOGIN).W((short)EN_MESSAGE_FLAG.FLAG._NEED_CREATE_NICKNAME), "need nickname");
					return;
				}
				LoginOk(s, a);
			}
		}

		/// <summary>The nickname must be non-empty, without spaces and not another account's.</summary>
		static void MakeNickname(Session s, PacketRecv p)
		{
			string name = p.parse();
			s.Received((ushort)EN_NETWORK.REQ.MAKENICKNAME, "\"" + name + "\"");
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				EN_MESSAGE_FLAG.FLAG flag = EN_MESSAGE_FLAG.FLAG._SUCCESS;
				if (a.Nickname.Length != 0)
					flag = EN_MESSAGE_FLAG.FLAG.MSG_NICK_NAME_ALREADY;
				else if (name.Trim().Length == 0 || name.Any(char.IsWhiteSpace))
					flag = EN_MESSAGE_FLAG.FLAG.MSG_NICK_NAME_WRONG;
				else if (s.Accounts.NicknameTaken(name, a))
					flag = EN_MESSAGE_FLAG.FLAG.MSG_NICK_NAME_DUPLICATION;

				s.Send(Wire.Packet((int)EN_NETWORK.ACK.MAKENICKNAME).W((sbyte)flag), flag == EN_MESSAGE_FLAG.FLAG._SUCCESS ? "ok" : flag.ToString());
				if (flag != EN_MESSAGE_FLAG.FLAG._SUCCESS)
					return;

				a.Nickname = name;
				// The client does nothing more on this reply: the login goes on from here.
				LoginOk(s, a);
			}
		}

		static void LoginOk(Session s, ServerAccount a)
		{
			short country = (short)EN_COUTRY_CODE_FLAG.COUTRY_CODE.US;
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.LOGIN).W(Wire.OK).W(a.Nickname).W(country), "ok " + a.Nickname);
			PushAccount(s, a);
		}

		/// <summary>What the client waits for after the login, unrequested.</summary>
		static void PushAccount(Session s, ServerAccount a)
		{
			a.RechargeKeys();
			PacketSend info = Wire.Packet((int)EN_NETWORK.ACK.GET_ACCOUNT_INFO).W(Wire.OK)
				.W(a.Uid).W(a.Level).W(a.Exp).W(a.HeroSlots).W(a.ItemSlots).W(a.MaterialSlots)
				.W(a.Crystal).W(a.Garnet).W(a.FreeGarnet).W(a.Gold).W(a.FriendshipPoint).W(a.ArenaCoin)
				.W(a.Mandolin).W(a.MaxMandolin).W(a.KeyChargeSeconds).W(a.LeaderKey).W(a.AchievementPoint)
				.W((short)a.Stages.Count);
			foreach (KeyValuePair<short, byte> stage in a.Stages)
				info.W(stage.Key).W(stage.Value);
			s.Send(info, "uid=" + a.Uid + " level=" + a.Level + " gold=" + a.Gold + " garnet=" + a.Garnet + " stages=" + a.Stages.Count);

			SendInChunks(s, (int)EN_NETWORK.ACK.GET_ACQUIRED_UNIT_LIST, a.Heroes, HeroesPerPacket, WriteHero, "heroes");
			SendInChunks(s, (int)EN_NETWORK.ACK.GET_ITEM_LIST, a.Items, ItemsPerPacket, WriteItem, "items");
			SendInChunks(s, (int)EN_NETWORK.ACK.GET_MATERIAL_LIST, a.Materials.ToList(), MaterialsPerPacket,
				(p, m) => p.W(m.Key).W(m.Value), "materials");

			LobbyHandlers.SendMailList(s, a, (int)EN_NETWORK.ACK.MAIL_LIST);

			PacketSend store = Wire.Packet((int)EN_NETWORK.ACK.GET_STORE_INFO).W((ushort)Wire.OK).W((byte)0).W((ushort)a.Store.Count);
			foreach (StoreEntry e in a.Store)
				store.W(e.Index).W(e.BuyCount).W(e.CoolTime);
			s.Send(store, a.Store.Count + " restricted entries");

			s.Send(Wire.Packet((int)EN_NETWORK.ACK.GET_GACHA_STORE_INFO).W(Wire.OK).W(a.GachaGarnetCoolTime).W(a.GachaFriendCoolTime), "");
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.ATTENDANCE_CHECK).W(Wire.OK).W(a.AttendanceType).W(a.AttendanceCount).W(a.AttendanceState),
				"type=" + a.AttendanceType + " count=" + a.AttendanceCount + " state=" + a.AttendanceState);

			SendFriends(s, (int)EN_NETWORK.ACK.GET_FRIEND_LIST, a.Friends, (p, f) => p.W(f.Uid).W(f.Vid).W(f.Level).W(f.Nickname)
				.W(f.PvpScore).W(f.LeaderHero).W(f.LeaderStar).W(f.LeaderLevel).W(f.Online).W(f.Channel).W(f.LastLogin).W(f.Accompanied));
			SendFriends(s, (int)EN_NETWORK.ACK.GET_RECOMMEND_LIST, a.Recommended, (p, f) => p.W(f.Uid).W(f.Vid).W(f.Level).W(f.Nickname)
				.W(f.LeaderHero).W(f.LeaderStar).W(f.LeaderLevel).W(f.Accompanied));
			SendFriends(s, (int)EN_NETWORK.ACK.GET_RECEIVED_REQUEST_LIST, a.ReceivedRequests, (p, f) => p.W(f.Uid).W(f.Vid).W(f.Level).W(f.Nickname)
				.W(f.PvpScore).W(f.Online).W(f.Channel).W(f.LastLogin));
			SendFriends(s, (int)EN_NETWORK.ACK.GET_REQUESTED_LIST, a.SentRequests, (p, f) => p.W(f.Uid).W(f.Vid).W(f.Level).W(f.Nickname));

			// Laboratory: the recipe bits now; the slots follow the load-info-done reply (RaidHandlers).
			PacketSend recipes = Wire.Packet((int)Client_Header.CLIENT_PROTOCOL.SM_CMD_RECIPE_INFO).W((ushort)a.Recipes.Length);
			foreach (uint bits in a.Recipes)
				recipes.W(bits);
			int known = a.Recipes.Sum(w => Enumerable.Range(0, 32).Count(b => (w >> b & 1) != 0));
			s.Send(recipes, known + " recipes");
		}

		internal static void WriteHero(PacketSend p, OwnedHero h)
		{
			p.W(h.Key).W(h.TableId).W(h.Star).W(h.MaxStar).W(h.Level).W(h.Exp).W(h.ItemSlots).W(h.Transcend);
			for (int i = 0; i < 4; ++i)
				p.W(h.Skills[i]);
			p.W(h.WeaponKey);
			for (int i = 0; i < 6; ++i)
				p.W(h.EquipKeys[i]);
		}

		internal static void WriteItem(PacketSend p, OwnedItem i)
		{
			p.W(i.Key).W(i.TableId).W(i.Level).W(i.Crafting).W(i.Exp).W((short)i.RandomType.Count(t => t != 0));
			for (int j = 0; j < 3; ++j)
				p.W(i.RandomType[j]).W(i.RandomValue[j]);
		}

		/// <summary>
		/// A list as the hero, item and material handlers read it: flag, "last" byte (1 on the final
		/// packet), count, entries. An empty list is one packet with no entries.
		/// </summary>
		static void SendInChunks<T>(Session s, int id, IList<T> list, int perPacket, Action<PacketSend, T> write, string what)
		{
			int sent = 0;
			do
			{
				int n = Math.Min(perPacket, list.Count - sent);
				bool last = sent + n >= list.Count;
				PacketSend p = Wire.Packet(id).W(Wire.OK).W((byte)(last ? 1 : 0)).W((short)n);
				for (int i = 0; i < n; ++i)
					write(p, list[sent + i]);
				sent += n;
				s.Send(p, n + " " + what + (last ? ", last" : ""));
			}
			while (sent < list.Count);
		}

		/// <summary>A friend list as FriendManager reads it: ushort error (1 = ok), end byte, count, entries.</summary>
		static void SendFriends(Session s, int id, List<FriendEntry> list, Action<PacketSend, FriendEntry> write)
		{
			PacketSend p = Wire.Packet(id).W((ushort)Wire.OK).W((byte)1).W((ushort)list.Count);
			foreach (FriendEntry f in list)
				write(p, f);
			s.Send(p, list.Count + " entries");
		}

		/// <summary>The client has its account: reply, then start the server's pings.</summary>
		static void LoadInfoDone(Session s, PacketRecv p)
		{
			s.Received((ushort)EN_NETWORK.REQ.LOAD_INFO_DONE, "");
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.LOAD_INFO_DONE).W(Wire.OK), "ok");
			s.StartPing(SendPing);
		}

		/// <summary>ACK.PING with flag 1 asks the client for a PING request.</summary>
		static void SendPing(Session s)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.PING).W((ushort)1), "flag=1 (ping me)");
		}

		/// <summary>The client's answer to the server's ping; flag 0 ends this round.</summary>
		static void Ping(Session s, PacketRecv p)
		{
			uint tick = 0;
			p.parse(ref tick);
			s.Received((ushort)EN_NETWORK.REQ.PING, "tick=" + tick);
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.PING).W((ushort)0), "flag=0");
		}

		static void Heartbeat(Session s, PacketRecv p)
		{
			s.Received((ushort)Client_Header.CLIENT_PROTOCOL.CM_QRY_HEARTBEAT, "");
			s.Send(Wire.Packet((int)Client_Header.CLIENT_PROTOCOL.SM_REP_HEARTBEAT), "");
		}

		static void CurrencyInfo(Session s, PacketRecv p)
		{
			s.Received((ushort)EN_NETWORK.REQ.CURRENCY_INFO, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
				HeroStageHandlers.SendCurrency(s, a);
		}

		static void RefreshServerTime(Session s, PacketRecv p)
		{
			s.Received((ushort)EN_NETWORK.REQ.REFRESH_SERVER_TIME, "");
			uint now = Wire.Now();
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.REFRESH_SERVER_TIME).W(Wire.OK).W(now), "time=" + now);
		}

		/// <summary>The stage keys (mandolin): count, maximum and seconds to the next one (0: full).</summary>
		static void UpdateMandolin(Session s, PacketRecv p)
		{
			s.Received((ushort)EN_NETWORK.REQ.SEND_UPDATE_MANDOLIN, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				a.RechargeKeys();
				s.Send(Wire.Packet((int)EN_NETWORK.ACK.SEND_UPDATE_MANDOLIN).W(Wire.OK).W(a.Mandolin).W(a.MaxMandolin).W(a.KeyChargeSeconds),
					a.Mandolin + "/" + a.MaxMandolin + ", next in " + a.KeyChargeSeconds + " s");
			}
		}
	}
}
