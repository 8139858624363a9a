using System;
using System.Text;

namespace ClientNetwork
{
	/// <summary>
	/// One received packet: its id and its fields, read in the order the sender added them. Net keeps
	/// one instance, ClientNet.Recv fills it and Net clears it after the handler ran. A server built
	/// on these classes loads each packet it cut from its socket with Load.
	/// </summary>
	public class PacketRecv
	{
		byte[] data = new byte[256];
		int length;
		int position;

		public PacketRecv()
		{
		}

		public PacketRecv(byte[] packet)
		{
			if (!Load(packet, 0, packet.Length))
				throw new ArgumentException("not a whole packet");
		}

		public ushort id { get; private set; }

		/// <summary>
		/// Field bytes not read yet.
		/// </summary>
		public int Remaining
		{
			get { return length - position; }
		}

		/// <summary>
		/// Takes the packet that starts at offset: header [u16 size][u16 id], then size - 4 field
		/// bytes. False when count holds less than that or the size is below the header's.
		/// </summary>
		public bool Load(byte[] source, int offset, int count)
		{
			if (count < PacketSend.HEADER_SIZE)
				return false;
			int size = source[offset] | (source[offset + 1] << 8);
			if (size < PacketSend.HEADER_SIZE || size > count)
				return false;

			int body = size - PacketSend.HEADER_SIZE;
			if (data.Length < body)
				data = new byte[body];
			Buffer.BlockCopy(source, offset + PacketSend.HEADER_SIZE, data, 0, body);
			id = (ushort)(source[offset + 2] | (source[offset + 3] << 8));
			length = body;
			position = 0;
			return true;
		}

		public void clear()
		{
			id = 0;
			length = 0;
			position = 0;
		}

		/// <summary>
		/// Reads the next field into value; a record (class or struct) is filled field by field, and
		/// a null class reference gets a new instance. False, with value unchanged, when the packet
		/// ends first.
		/// </summary>
		public bool parse<T>(ref T value)
		{
			object boxed = value;
			if (!PacketField.Read(this, typeof(T), ref boxed))
				return false;
			value = (T)boxed;
			return true;
		}

		public T parse<T>()
		{
			T value = default(T);
			parse(ref value);
			return value;
		}

		/// <summary>
		/// Reads the next string field; empty when the packet ends first.
		/// </summary>
		public string parse()
		{
			string value = string.Empty;
			parse(ref value);
			return value;
		}

		internal bool ReadRaw(int size, out ulong value)
		{
			value = 0;
			if (length - position < size)
				return false;
			for (int i = size - 1; i >= 0; --i)
				value = (value << 8) | data[position + i];
			position += size;
			return true;
		}

		internal bool ReadText(int units, out string text)
		{
			text = null;
			int bytes = units * 2;
			if (length - position < bytes)
				return false;
			text = Encoding.Unicode.GetString(data, position, bytes);
			position += bytes;
			return true;
		}
	}
}
