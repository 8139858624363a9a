// Stand-in game server: names of the message ids for the log, the reply flags, and a shorthand to
// fill the game's own PacketSend (the wire format is the Game assembly's, not a copy).
using System;
using System.Collections.Generic;
using Client_Header;
using ClientNetwork;

namespace GameServer
{
	public static class Wire
	{
		/// <summary>Success in every reply the login flow reads (EN_MESSAGE_FLAG: MSG_OK).</summary>
		public const short OK = (short)EN_MESSAGE_FLAG.FLAG._SUCCESS;

		static readonly object logLock = new object();

		/// <summary>False silences the log (tests that run the server in-process may set it).</summary>
		public static bool Logging = true;

		public static void Log(string line)
		{
			if (!Logging)
				return;
			lock (logLock)
				Console.WriteLine("[GameServer] " + line);
		}

		/// <summary>
		/// The name the client's code gives an id: EN_NETWORK.REQ/ACK or FUNCTION where they name it,
		/// else the CLIENT_PROTOCOL member.
		/// </summary>
		public static string Name(ushort id, bool reply)
		{
			if (reply)
			{
				if (Enum.IsDefined(typeof(EN_NETWORK.ACK), (int)id))
					return "ACK." + (EN_NETWORK.ACK)id;
			}
			else if (Enum.IsDefined(typeof(EN_NETWORK.REQ), (int)id))
				return ((EN_NETWORK.REQ)id).ToString();

			if (Enum.IsDefined(typeof(FUNCTION), (int)id))
				return "FUNCTION." + (FUNCTION)id;
			if (Enum.IsDefined(typeof(CLIENT_PROTOCOL), (int)id))
				return ((CLIENT_PROTOCOL)id).ToString();
			return "#" + id;
		}

		public static PacketSend Packet(int id)
		{
			return new PacketSend((ushort)id);
		}

		/// <summary>Adds one field and returns the packet, so a reply reads as one chain.</summary>
		public static PacketSend W<T>(this PacketSend packet, T value)
		{
			packet.Add(ref value);
			return packet;
		}

		public static uint Now()
		{
			return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
	}
}
