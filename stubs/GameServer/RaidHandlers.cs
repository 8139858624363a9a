// Stand-in game server: the laboratory's slots pushed at login, and the raid room that two players share
// (RaidManager, RaidReadyPage, ArenaManager's raid invitation).
using System.Collections.Generic;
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
	}
}
