using System;

namespace ClientNetwork
{
	/// <summary>
	/// The game-server link: a ClientSocket, a RingBuffer of received bytes cut into whole packets,
	/// and a queue of bytes still to send. It has no thread of its own: Recv, Send and Connected
	/// move the link along (finish connecting, flush, read) on the caller's thread, which is Net's
	/// Update on the main thread. The callbacks run from those calls (from Connect and Disconnect
	/// too), and Net only records them and acts in its next Update.
	/// </summary>
	public class ClientNet
	{
		public delegate void ConnectingSuccessedEventHandler(object sender, NetWorkEvent e);
		public delegate void ConnectingFailedEventHandler(object sender, NetWorkEvent e);
		public delegate void DisconnectedEventHandler(object sender, NetWorkEvent e);
		public delegate void ErrorEventHandler(string error);

		enum State
		{
			None,
			Connecting,
			Connected,
			Closed,
		}

		ClientSocket socket = new ClientSocket();
		RingBuffer received = new RingBuffer();
		byte[] sending = new byte[1024];
		int sendingLength;

		string host;
		int port;
		int queueSize;
		State state = State.None;

		ConnectingSuccessedEventHandler onConnected;
		ConnectingFailedEventHandler onConnectFailed;
		DisconnectedEventHandler onDisconnected;
		ErrorEventHandler onError;

		public void relpace_error_handler(ErrorEventHandler handler)
		{
			onError = handler;
		}

		/// <summary>
		/// Sets the server and the callbacks; host may be a name or an address. queueSize caps the
		/// bytes waiting to be sent.
		/// </summary>
		public bool Initialize(string host, int port, int queueSize,
			ConnectingSuccessedEventHandler connected,
			ConnectingFailedEventHandler connectFailed,
			DisconnectedEventHandler disconnected)
		{
			this.host = host;
			this.port = port;
			this.queueSize = queueSize;
			onConnected = connected;
			onConnectFailed = connectFailed;
			onDisconnected = disconnected;
			return true;
		}

		/// <summary>
		/// Starts connecting; the outcome comes through the connected or connect-failed callback.
		/// </summary>
		public bool Connect()
		{
			if (state == State.Connecting || state == State.Connected)
				return false;
			if (host == null)
			{
				Error("ClientNet.Connect before Initialize");
				return false;
			}

			received.initialize();
			sendingLength = 0;
			state = State.Connecting;
			socket.Connect(Resolve(host), port);
			CheckConnecting();
			return state != State.Closed;
		}

		/// <summary>
		/// The address to connect to: an address as it is, a host name (e.g. localhost) by its first IPv4 address.
		/// </summary>
		static string Resolve(string name)
		{
			System.Net.IPAddress address;
			if (System.Net.IPAddress.TryParse(name, out address))
				return name;
			foreach (System.Net.IPAddress a in System.Net.Dns.GetHostAddresses(name))
				if (a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
					return a.ToString();
			return name;
		}

		public bool Connected
		{
			get
			{
				CheckConnecting();
				return state == State.Connected;
			}
		}

		/// <summary>
		/// Closes the link. bSelf is true when the game itself hangs up, which raises no callback;
		/// false reports the close through the disconnected callback like a lost link.
		/// </summary>
		public void Disconnect(bool bSelf)
		{
			bool open = state == State.Connecting || state == State.Connected;
			state = State.Closed;
			socket.Close();
			sendingLength = 0;

			if (open && !bSelf && onDisconnected != null)
				onDisconnected(this, new NetWorkEvent());
		}

		/// <summary>
		/// Queues the packet's bytes and sends what the socket takes now; the rest goes out on the
		/// next Send or Recv. False when not connected or the queue is full.
		/// </summary>
		public bool Send(PacketSend packet)
		{
			if (!Connected)
				return false;

			byte[] bytes = packet.ToArray();
			if (sendingLength + bytes.Length > queueSize)
			{
				Error("ClientNet send queue full, packet " + packet.HeaderID + " dropped");
				return false;
			}
			if (sending.Length < sendingLength + bytes.Length)
				Array.Resize(ref sending, Math.Max(sending.Length * 2, sendingLength + bytes.Length));
			Buffer.BlockCopy(bytes, 0, sending, sendingLength, bytes.Length);
			sendingLength += bytes.Length;

			Flush();
			return state == State.Connected;
		}

		/// <summary>
		/// Fills packet with the next whole received packet; false when none has arrived. Packets
		/// already received are all delivered before a closed link is reported.
		/// </summary>
		public bool Recv(PacketRecv packet)
		{
			if (!Connected)
				return false;

			Flush();
			if (TakePacket(packet))
				return true;
			if (state != State.Connected)
				return false;

			received.Prepare();
			if (received.size > 0)
			{
				byte[] chunk = new byte[received.size];
				int count = socket.Receive(chunk);
				if (count < 0)
				{
					Lost();
					return false;
				}
				Buffer.BlockCopy(chunk, 0, received.buffer, received.index + received.length, count);
				received.Forward(count);
			}
			return TakePacket(packet);
		}

		bool TakePacket(PacketRecv packet)
		{
			if (received.length < PacketSend.HEADER_SIZE)
				return false;

			int size = received.buffer[received.index] | (received.buffer[received.index + 1] << 8);
			if (size < PacketSend.HEADER_SIZE)
			{
				Error("ClientNet received a packet size of " + size);
				Lost();
				return false;
			}
			if (!packet.Load(received.buffer, received.index, received.length))
				return false;

			received.Pull(size);
			return true;
		}

		void Flush()
		{
			while (sendingLength > 0 && state == State.Connected)
			{
				int count = socket.Send(sending, 0, sendingLength);
				if (count == 0)
					return;
				if (count < 0)
				{
					Lost();
					return;
				}
				sendingLength -= count;
				Buffer.BlockCopy(sending, count, sending, 0, sendingLength);
			}
		}

		void CheckConnecting()
		{
			if (state != State.Connecting)
				return;

			if (socket.connected)
			{
				state = State.Connected;
				if (onConnected != null)
					onConnected(this, new NetWorkEvent());
			}
			else if (!socket.connecting)
			{
				state = State.Closed;
				socket.Close();
				Error("ClientNet could not connect to " + host + ":" + port);
				if (onConnectFailed != null)
					onConnectFailed(this, new NetWorkEvent());
			}
		}

		void Lost()
		{
			state = State.Closed;
			socket.Close();
			sendingLength = 0;
			if (onDisconnected != null)
				onDisconnected(this, new NetWorkEvent());
		}

		void Error(string error)
		{
			if (onError != null)
				onError(error);
		}
	}
}
