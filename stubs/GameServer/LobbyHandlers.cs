// Stand-in game server: the lobby's requests — its enter (FUNCTION.USER_LIST -> LOBBY_ENTER), the
// mail page's list and the laboratory's enter with the slot records.
using System.Collections.Generic;
using Client_Header;
using ClientNetwork;

namespace GameServer
{
	public static class LobbyHandlers
	{
		public static void Register(Dictionary<ushort, RequestHandler> h)
		{
			h[(ushort)FUNCTION.USER_LIST] = LobbyEnter;
			h[(ushort)CLIENT_PROTOCOL.C2S_MAIL_UPDATE_INFO] = MailList;
			h[(ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_LABORATORY_ENTER] = LaboratoryEnter;
		}

		/// <summary>sbyte request version in; ushort result and the "helper entered" byte out.</summary>
		static void LobbyEnter(Session s, PacketRecv p)
		{
			sbyte version = 0;
			p.parse(ref version);
			s.Received((ushort)FUNCTION.USER_LIST, "version=" + version);
			s.Send(Wire.Packet((int)FUNCTION.LOBBY_ENTER).W((ushort)EN_MESSAGE_FLAG.FLAG.HEROCHECK_SUCCESS).W((byte)0), "ok");
		}

		static void MailList(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_MAIL_UPDATE_INFO, "");
			if (s.Account != null)
				lock (s.Account)
					SendMailList(s, s.Account, (int)CLIENT_PROTOCOL.S2C_MAIL_UPDATE_INFO);
		}

		/// <summary>
		/// The mailbox as MailSystemManager reads it: short result, server time, ushort count, then
		/// per mail key, mail type, reward category, reward id, count and expiry time.
		/// </summary>
		public static void SendMailList(Session s, ServerAccount a, int id)
		{
			uint now = Wire.Now();
			a.Mails.RemoveAll(m => m.Expire <= now);
			PacketSend p = Wire.Packet(id).W(Wire.OK).W(now).W((ushort)a.Mails.Count);
			foreach (MailEntry m in a.Mails)
				p.W(m.Key).W(m.Type).W(m.Category).W(m.ItemId).W(m.Count).W(m.Expire);
			s.Send(p, a.Mails.Count + " mails");
		}

		/// <summary>sbyte result (0 = ok), ushort slot count, the slot records (the game's own record type).</summary>
		static void LaboratoryEnter(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_LABORATORY_ENTER, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_ADVENTURE_LABORATORY_ENTER).W((sbyte)0).W((ushort)a.LabSlots.Length);
				for (int i = 0; i < a.LabSlots.Length; ++i)
				{
					LoadAdventureLaboratoryInfo slot = a.LabSlotRecord(i);
					reply.Add(ref slot);
				}
				s.Send(reply, a.LabSlots.Length + " slots");
			}
		}
	}
}
