using System;

namespace ClientNetwork
{
	/// <summary>
	/// Argument of ClientNet's connected, connect-failed and disconnected callbacks.
	/// </summary>
	public class NetWorkEvent : EventArgs
	{
	}
}
