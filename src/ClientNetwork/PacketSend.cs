using System;

namespace ClientNetwork
{
	/// <summary>
	/// An outgoing packet: a 4-byte header, [u16 total size including the header][u16 id], both
	/// little-endian, then the fields in the order they were added (encoding in PacketField). Net
	/// keeps one instance and Clears it for every request; Send copies the bytes out at once.
	/// A server built on these classes fills one the same way and writes ToArray() to its socket.
	/// </summary>
	public class PacketSend
	{
		public const int HEADER_SIZE = 4;
		public const int MAX_SIZE = ushort.MaxValue;

		byte[] buffer = new byte[256];
		int length = HEADER_SIZE;
		ushort headerID;

		public PacketSend(ushort id)
		{
			Clear(id);
		}

		public ushort HeaderID
		{
			get { return headerID; }
		}

		/// <summary>
		/// Bytes of the whole packet, header included.
		/// </summary>
		public int Size
		{
			get { return length; }
		}

		/// <summary>
		/// Drops every field added so far and gives the packet a new id.
		/// </summary>
		public void Clear(ushort id)
		{
			headerID = id;
			length = HEADER_SIZE;
		}

		/// <summary>
		/// Appends one field: a number, enum, string, array or record (see PacketField).
		/// </summary>
		public void Add<T>(ref T value)
		{
			PacketField.Write(this, typeof(T), value);
		}

		/// <summary>
		/// The finished packet, header and fields, as it goes on the wire.
		/// </summary>
		public byte[] ToArray()
		{
			buffer[0] = (byte)length;
			buffer[1] = (byte)(length >> 8);
			buffer[2] = (byte)headerID;
			buffer[3] = (byte)(headerID >> 8);

			byte[] bytes = new byte[length];
			Buffer.BlockCopy(buffer, 0, bytes, 0, length);
			return bytes;
		}

		internal void WriteRaw(ulong value, int size)
		{
			Reserve(size);
			for (int i = 0; i < size; ++i)
			{
				buffer[length++] = (byte)value;
				value >>= 8;
			}
		}

		internal void WriteBytes(byte[] bytes)
		{
			Reserve(bytes.Length);
			Buffer.BlockCopy(bytes, 0, buffer, length, bytes.Length);
			length += bytes.Length;
		}

		void Reserve(int size)
		{
			if (length + size > MAX_SIZE)
				throw new InvalidOperationException("packet " + headerID + " grows past " + MAX_SIZE + " bytes");
			if (length + size <= buffer.Length)
				return;

			int capacity = buffer.Length;
			while (capacity < length + size)
				capacity *= 2;
			Array.Resize(ref buffer, Math.Min(capacity, MAX_SIZE));
		}
	}
}
