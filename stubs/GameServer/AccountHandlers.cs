// Stand-in game server: the account's own requests — the platform account exchange (5 -> 6: the other
// account's name and currencies, which HiveJoinPopup hands to the Hive select sign-in) — and the stage-key
// recharge clock: a key every KeyChargeInterval seconds up to MaxMandolin, its seconds sent with the
// account info and UPDATE_MANDOLIN, the keys that are due added at C2S_MANDOL_GET (LoginHandlers).
using System;
using System.Collections.Generic;
using Client_Header;
using ClientNetwork;

namespace GameServer
{
	public static class AccountHandlers
	{
		public static void Register(Dictionary<ushort, RequestHandler> h)
		{
			h[(ushort)CLIENT_PROTOCOL.C2S_PLATFORM_ACCOUNT_EXCHANGE] = AccountExchange;
		}

		/// <summary>long vid in; short flag, then name, uint garnet, gold, crystal and byte level out.</summary>
		static void AccountExchange(Session s, PacketRecv p)
		{
			long vid = 0;
			p.parse(ref vid);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_PLATFORM_ACCOUNT_EXCHANGE, "vid=" + vid);
			ServerAccount a = s.Accounts.Find(vid);
			PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_PLATFORM_ACCOUNT_EXCHANGE);
			if (a == null || a.Nickname.Length == 0)
			{
				s.Send(reply.W((short)EN_MESSAGE_FLAG.FLAG.MSG_INVALID_ACCOUNT), "no account for vid " + vid);
				return;
			}
			lock (a)
				s.Send(reply.W(Wire.OK).W(a.Nickname).W((uint)a.Garnet).W((uint)a.Gold).W((uint)a.Crystal).W((byte)a.Level),
					a.Nickname + " level=" + a.Level);
		}
	}

	public partial class ServerAccount
	{
		/// <summary>Seconds a stage key takes to recharge.</summary>
		public uint KeyChargeInterval = 300;
		/// <summary>When the key now recharging began (Wire.Now); 0 while the keys are full.</summary>
		public uint KeyChargeStart;

		/// <summary>Seconds to the next key: 0 while the keys are full (the clock starts when they are not).</summary>
		public uint KeyChargeSeconds
		{
			get
			{
				uint now = Wire.Now();
				if (Mandolin >= MaxMandolin)
					return KeyChargeStart = 0;
				if (KeyChargeStart == 0)
					KeyChargeStart = now;
				return Math.Max(1, KeyChargeInterval - Math.Min(KeyChargeInterval, now - KeyChargeStart));
			}
		}

		/// <summary>Adds the keys that are due, up to MaxMandolin.</summary>
		public void RechargeKeys()
		{
			uint now = Wire.Now();
			if (Mandolin >= MaxMandolin || KeyChargeStart == 0 || KeyChargeInterval == 0)
				return;
			uint due = (now - KeyChargeStart) / KeyChargeInterval;
			Mandolin = (short)Math.Min(MaxMandolin, Mandolin + due);
			KeyChargeStart += due * KeyChargeInterval;
		}
	}
}
