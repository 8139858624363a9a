// Stand-in game server: the TCP side. Listens on 127.0.0.1, runs one thread per client, cuts the
// byte stream into whole packets ([u16 size][u16 id], read by the game's PacketRecv) and hands each
// to the handler registered for its id; an id with no handler is logged and left unanswered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ClientNetwork;

namespace GameServer
{
	public delegate void RequestHandler(Session session, PacketRecv packet);

	public sealed class GameListener
	{
		readonly TcpListener listener;
		readonly Dictionary<ushort, RequestHandler> handlers = new Dictionary<ushort, RequestHandler>();
		readonly List<Session> sessions = new List<Session>();
		volatile bool running;

		public AccountStore Accounts { get; private set; }
		public int Port { get; private set; }

		/// <summary>Seconds between the server's pings (ACK.PING flag 1) once the account is loaded; 0 sends none.</summary>
		public int PingSeconds = 30;

		public GameListener(int port, AccountStore accounts)
		{
			Accounts = accounts;
			listener = new TcpListener(IPAddress.Loopback, port);
			LoginHandlers.Register(handlers);
			LobbyHandlers.Register(handlers);
			SocialHandlers.Register(handlers);
			ItemHandlers.Register(handlers);
			HeroStageHandlers.Register(handlers);
			AccountHandlers.Register(handlers);
			RaidHandlers.Register(handlers);
			ArenaHandlers.Register(handlers);
		}

		public void Start()
		{
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			running = true;
			Thread accept = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" };
			accept.Start();
		}

		public void Stop()
		{
			running = false;
			listener.Stop();
			lock (sessions)
			{
				foreach (Session s in sessions)
					s.Close();
				sessions.Clear();
			}
		}

		void AcceptLoop()
		{
			while (running)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					if (!running)
						return;
					continue;
				}

				Session session = new Session(this, client);
				lock (sessions)
					sessions.Add(session);
				Thread thread = new Thread(() =>
				{
					session.Run();
					lock (sessions)
						sessions.Remove(session);
				}) { IsBackground = true, Name = "GameServer client" };
				thread.Start();
			}
		}

		internal void Dispatch(Session session, PacketRecv packet)
		{
			RequestHandler handler;
			if (!handlers.TryGetValue(packet.id, out handler))
			{
				Wire.Log("<- " + Wire.Name(packet.id, false) + " (id " + packet.id + ", " + packet.Remaining + " bytes): not handled, no reply");
				return;
			}

			try
			{
				handler(session, packet);
				Accounts.Save();
			}
			catch (Exception e)
			{
				Wire.Log("!! " + Wire.Name(packet.id, false) + ": " + e.GetType().Name + ": " + e.Message);
			}
		}
	}

	/// <summary>
	/// One client connection: its socket, the account it logged into, and the ping timer.
	/// </summary>
	public sealed class Session
	{
		readonly GameListener server;
		readonly TcpClient client;
		readonly NetworkStream stream;
		readonly object sendLock = new object();
		Timer pingTimer;
		bool closed;

		public ServerAccount Account;
		public readonly string Peer;

		internal Session(GameListener server, TcpClient client)
		{
			this.server = server;
			this.client = client;
			client.NoDelay = true;
			stream = client.GetStream();
			Peer = client.Client.RemoteEndPoint.ToString();
		}

		public AccountStore Accounts { get { return server.Accounts; } }

		/// <summary>
		/// Reads until the client closes; a read may hold several packets or part of one, so bytes
		/// are kept until a whole packet is there.
		/// </summary>
		internal void Run()
		{
			Wire.Log("client " + Peer + " connected");
			byte[] buffer = new byte[64 * 1024];
			int length = 0;
			PacketRecv packet = new PacketRecv();
			try
			{
				while (true)
				{
					if (length == buffer.Length)
						Array.Resize(ref buffer, buffer.Length * 2);
					int count = stream.Read(buffer, length, buffer.Length - length);
					if (count <= 0)
						break;
					length += count;

					int offset = 0;
					while (length - offset >= PacketSend.HEADER_SIZE)
					{
						int size = buffer[offset] | (buffer[offset + 1] << 8);
						if (size < PacketSend.HEADER_SIZE)
							throw new InvalidDataException("packet size " + size);
						if (!packet.Load(buffer, offset, length - offset))
							break;
						offset += size;
						server.Dispatch(this, packet);
						packet.clear();
					}
					Buffer.BlockCopy(buffer, offset, buffer, 0, length - offset);
					length -= offset;
				}
			}
			catch (Exception e)
			{
				if (!closed)
					Wire.Log("client " + Peer + ": " + e.Message);
			}
			Close();
			Wire.Log("client " + Peer + " closed");
		}

		/// <summary>Writes the packet and logs it as one reply line.</summary>
		public void Send(PacketSend packet, string detail)
		{
			byte[] bytes = packet.ToArray();
			lock (sendLock)
			{
				if (closed)
					return;
				try
				{
					stream.Write(bytes, 0, bytes.Length);
				}
				catch (Exception)
				{
					return;
				}
			}
			Wire.Log("-> " + Wire.Name(packet.HeaderID, true) + (string.IsNullOrEmpty(detail) ? "" : " " + detail));
		}

		/// <summary>Logs one request line.</summary>
		public void Received(ushort id, string detail)
		{
			Wire.Log("<- " + Wire.Name(id, false) + (string.IsNullOrEmpty(detail) ? "" : " " + detail));
		}

		/// <summary>
		/// Starts the server's pings: every PingSeconds an ACK.PING with flag 1, which the client
		/// answers with a PING request.
		/// </summary>
		public void StartPing(Action<Session> ping)
		{
			if (server.PingSeconds <= 0 || pingTimer != null)
				return;
			int ms = server.PingSeconds * 1000;
			pingTimer = new Timer(_ => ping(this), null, ms, ms);
		}

		public void Close()
		{
			lock (sendLock)
			{
				if (closed)
					return;
				closed = true;
			}
			if (pingTimer != null)
				pingTimer.Dispose();
			try { client.Close(); } catch (Exception) { }
			RaidHandlers.LeaveRoom(this);
		}
	}
}
