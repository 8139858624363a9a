/*
 * Wraps one IPv4 TCP socket for polling use. Connect starts an asynchronous connect, and OnConnect
 * finishes it on the callback and switches the socket to non-blocking mode. After that, Receive
 * and Send return at once rather than wait. The connected and connecting flags are the state
 * callers see; connecting keeps a second attempt from overlapping the first. Receive and Send
 * return a byte count, 0 when the native error code is 10035, and -1 on any other failure or a
 * zero-byte result.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class ClientSocket
{
    public ClientSocket()
    {
		connected = false;
		connecting = false;
    }

	public bool connected
	{
		get;
		private set;
	}

	public bool connecting
	{
		get;
		private set;
	}

	Socket socket;

	/// <summary>
	/// Does nothing while connected or connecting. A leftover socket is closed before the new one
	/// is made. If the IP string fails to parse or BeginConnect throws, connecting is cleared so
	/// Connect can be called again.
	/// </summary>
	public void Connect(string ip, int port)
	{
		if (connected)
			return;

		if (connecting)
			return;

		connecting = true;

		try
		{
			if (socket != null)
			{
				socket.Close();
				socket = null;
			}

			socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			socket.BeginConnect(new IPEndPoint(IPAddress.Parse(ip), port), OnConnect, socket);
		}
		catch (Exception ex)
		{
			connecting = false;
		}
	}

	/// <summary>
	/// EndConnect throws if the connect failed, which leaves connected false and only clears
	/// connecting.
	/// </summary>
	void OnConnect(IAsyncResult ar)
	{
		try
		{
			socket.EndConnect(ar);
			// Non-blocking mode lets Receive and Send return instead of stalling the caller when
			// no data or buffer space is ready.
			socket.Blocking = false;
			connected = true;
			connecting = false;
		}
		catch (Exception ex)
		{
			connecting = false;
		}
	}

	public void Close()
	{
		// Only connected is cleared, so a Close during a pending connect leaves connecting as it
		// was.
		connected = false;

		if (socket != null)
		{
			socket.Close();
			socket = null;
		}
	}

    public int Receive(byte[] buffer)
    {
		try
		{
			// A null socket throws here and is caught below, giving -1.
			int receiveSize = socket.Receive(buffer);

			if (receiveSize > 0)
			{
				return receiveSize;
			}
		}
		catch (SocketException ex)
		{
			if (ex.NativeErrorCode == 10035)
			{
                return 0;
			}
		}
		catch (System.Exception e)
		{
		}

        return -1;
    }

	public int Send(byte[] buffer, int index, int length)
	{
		try
		{
			if (socket == null)
				return -1;

			int sendSize = socket.Send(buffer, index, length, SocketFlags.None);

			if (sendSize > 0)
			{
				return sendSize;
			}
		}
		catch(ObjectDisposedException ex)
		{
		}
		catch (SocketException ex)
		{
			if (ex.NativeErrorCode == 10035)
			{
				return 0;
			}
		}
		catch (System.Exception e)
		{
		}

		return -1;
	}

}
