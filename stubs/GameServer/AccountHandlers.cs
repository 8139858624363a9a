// Stand-in game server: the account's own requests — the platform account exchange (5 -> 6: the other
// account's name and currencies, which HiveJoinPopup hands to the Hive select sign-in) — and the stage-key
// recharge clock: a key every KeyChargeInterval seconds up to MaxMandolin, its seconds sent with the
// account info and UPDATE_MANDOLIN, the keys that are due added at C2S_MANDOL_GET (LoginHandlers) — and the
// accounts' file (AccountStore with --accounts), so that a restart of the server keeps them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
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

		/// <summary>
		/// long vid in; short flag, then name, uint garnet, gold, crystal and byte level out. HiveJoinPopup hands the
		/// garnet on with a free garnet of 0, so it is the paid and free garnet together.
		/// </summary>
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
				s.Send(reply.W(Wire.OK).W(a.Nickname).W((uint)(a.Garnet + a.FreeGarnet)).W((uint)a.Gold).W((uint)a.Crystal).W((byte)a.Level),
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

namespace GameServer
{
	/// <summary>
	/// The accounts' file: each account as the formatter writes an object graph, every field of the
	/// server's own classes (and of the game's records they hold) kept by name; timers, delegates and a part's
	/// reference back to its account are not kept.
	/// </summary>
	static class AccountFile
	{
		static readonly object writing = new object();

		public static List<ServerAccount> Read(string path)
		{
			List<ServerAccount> all = new List<ServerAccount>();
			using (FileStream stream = File.OpenRead(path))
			{
				BinaryFormatter f = Formatter();
				int count = (int)f.Deserialize(stream);
				for (int i = 0; i < count; ++i)
				{
					ServerAccount a = (ServerAccount)f.Deserialize(stream);
					// the parts that point back at their account (not kept) point at it again
					foreach (FieldInfo part in Of(typeof(ServerAccount)))
						foreach (FieldInfo back in part.GetValue(a) == null ? new FieldInfo[0] : Of(part.FieldType).Where(b => b.FieldType == typeof(ServerAccount)))
							back.SetValue(part.GetValue(a), a);
					all.Add(a);
				}
			}
			Wire.Log("accounts " + path + ": " + all.Count + " kept");
			return all;
		}

		public static void Write(string path, List<ServerAccount> all)
		{
			lock (writing)
			{
				string temp = path + ".new";
				using (FileStream stream = File.Create(temp))
				{
					BinaryFormatter f = Formatter();
					f.Serialize(stream, all.Count);
					foreach (ServerAccount a in all)
						lock (a)
							f.Serialize(stream, a);
				}
				if (File.Exists(path))
					File.Delete(path);
				File.Move(temp, path);
			}
		}

		static IEnumerable<FieldInfo> Of(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(MarshalByRefObject).IsAssignableFrom(f.FieldType)
						&& (f.FieldType != typeof(ServerAccount) || type == typeof(ServerAccount)))
						yield return f;
		}

		static BinaryFormatter Formatter()
		{
			return new BinaryFormatter { SurrogateSelector = new Fields() };
		}

		sealed class Fields : ISerializationSurrogate, ISurrogateSelector
		{
			ISurrogateSelector next;

			public void ChainSelector(ISurrogateSelector selector) { next = selector; }

			public ISurrogateSelector GetNextSelector() { return next; }

			public ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
			{
				selector = this;
				return type.IsSerializable ? null : this;
			}

			public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
			{
				foreach (FieldInfo f in Of(obj.GetType()))
					info.AddValue(f.DeclaringType.Name + "." + f.Name, f.GetValue(obj), f.FieldType);
			}

			public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
			{
				foreach (FieldInfo f in Of(obj.GetType()))
					f.SetValue(obj, info.GetValue(f.DeclaringType.Name + "." + f.Name, f.FieldType));
				return obj;
			}
		}
	}
}
