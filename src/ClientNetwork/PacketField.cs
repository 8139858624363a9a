/*
 * Write and Read are mirror dispatchers: each picks a case from the type (enum, primitive, string,
 * array, then record) and calls itself again for array elements and record fields, so nested
 * records and arrays of records encode with no extra code. Bytes go out through
 * PacketSend.WriteRaw and WriteBytes, and come in through PacketRecv.ReadRaw and ReadText. Reading
 * stops at the first field the packet cannot supply, and that false travels up through every
 * nested call. The only state is the static field-list cache, which both directions share.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace ClientNetwork
{
	/// <summary>
	/// The field encoding shared by PacketSend and PacketRecv, so the client and any server built on
	/// these classes read exactly what the other side wrote.
	/// Little-endian integers of their own size (bool and byte 1, short/ushort/char 2, int/uint/float
	/// 4, long/ulong/double 8), an enum as its underlying type, a string as [u16 UTF-16 unit count]
	/// followed by the UTF-16LE units. A record (any other class or struct) is its public instance
	/// fields in declaration order, each written by these same rules. An array field holds exactly
	/// MarshalAs SizeConst elements when the field carries one, otherwise [u16 count] and the elements.
	/// </summary>
	internal static class PacketField
	{
		/// <summary>
		/// Field lists per record type, filled on first use by FieldsOf and then reused for every
		/// packet of that type.
		/// </summary>
		static readonly Dictionary<Type, FieldInfo[]> recordFields = new Dictionary<Type, FieldInfo[]>();

		public static void Write(PacketSend packet, Type type, object value)
		{
			if (type.IsEnum)
			{
				Type under = Enum.GetUnderlyingType(type);
				// A null enum writes 0 at the width of the underlying type; for example, an enum
				// backed by short takes 2 bytes.
				WriteInteger(packet, under, value == null ? 0L : Convert.ToInt64(value));
				return;
			}

			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean:	packet.WriteRaw((bool)value ? 1UL : 0UL, 1); return;
				case TypeCode.Byte:		packet.WriteRaw((byte)value, 1); return;
				case TypeCode.SByte:	packet.WriteRaw((ulong)(sbyte)value, 1); return;
				case TypeCode.Int16:	packet.WriteRaw((ulong)(short)value, 2); return;
				case TypeCode.UInt16:	packet.WriteRaw((ushort)value, 2); return;
				case TypeCode.Char:		packet.WriteRaw((char)value, 2); return;
				case TypeCode.Int32:	packet.WriteRaw((ulong)(int)value, 4); return;
				case TypeCode.UInt32:	packet.WriteRaw((uint)value, 4); return;
				case TypeCode.Int64:	packet.WriteRaw((ulong)(long)value, 8); return;
				case TypeCode.UInt64:	packet.WriteRaw((ulong)value, 8); return;
				// A float goes out as its IEEE 754 bit pattern, so Read's Single case rebuilds
				// exactly the same value.
				case TypeCode.Single:	packet.WriteRaw((uint)BitConverter.ToInt32(BitConverter.GetBytes((float)value), 0), 4); return;
				case TypeCode.Double:	packet.WriteRaw((ulong)BitConverter.DoubleToInt64Bits((double)value), 8); return;
				case TypeCode.String:	WriteString(packet, (string)value); return;
			}

			if (type.IsArray)
			{
				// An array passed directly, not as a record field, has no attribute to give a
				// fixed count, so it always carries a u16 count.
				WriteArray(packet, type.GetElementType(), (Array)value, -1);
				return;
			}

			// Anything not matched above is treated as a record, including structs and classes
			// with no public fields; those write nothing.
			WriteRecord(packet, type, value);
		}

		static void WriteInteger(PacketSend packet, Type under, long value)
		{
			switch (Type.GetTypeCode(under))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:	packet.WriteRaw((ulong)value, 1); return;
				case TypeCode.Int16:
				case TypeCode.UInt16:	packet.WriteRaw((ulong)value, 2); return;
				case TypeCode.Int32:
				case TypeCode.UInt32:	packet.WriteRaw((ulong)value, 4); return;
				default:				packet.WriteRaw((ulong)value, 8); return;
			}
		}

		static void WriteString(PacketSend packet, string value)
		{
			if (value == null)
				value = string.Empty;
			// The count prefix is only 2 bytes, so longer strings throw rather than write a wrong
			// count.
			if (value.Length > ushort.MaxValue)
				throw new InvalidOperationException("string of " + value.Length + " units does not fit a packet");

			// The count is in UTF-16 units, not bytes: "hi" writes 2, then 4 bytes of text.
			packet.WriteRaw((ulong)value.Length, 2);
			packet.WriteBytes(Encoding.Unicode.GetBytes(value));
		}

		static void WriteArray(PacketSend packet, Type element, Array value, int fixedCount)
		{
			int count = value == null ? 0 : value.Length;
			if (fixedCount < 0)
			{
				packet.WriteRaw((ulong)count, 2);
				fixedCount = count;
			}

			// With a fixed count of 4 and 2 elements, the last 2 slots are written as the element
			// type's default; a null slot of a reference type goes through Write as null, which
			// becomes an empty string or a default record. Elements past the fixed count are not
			// written.
			object blank = element.IsValueType ? Activator.CreateInstance(element) : null;
			for (int i = 0; i < fixedCount; ++i)
				Write(packet, element, i < count ? value.GetValue(i) : blank);
		}

		static void WriteRecord(PacketSend packet, Type type, object value)
		{
			// A null record is written as a fresh instance, so the reader still finds every
			// field's bytes.
			if (value == null)
				value = NewRecord(type);

			foreach (FieldInfo field in FieldsOf(type))
			{
				object fieldValue = field.GetValue(value);
				if (field.FieldType.IsArray)
					WriteArray(packet, field.FieldType.GetElementType(), (Array)fieldValue, FixedCount(field));
				else
					Write(packet, field.FieldType, fieldValue);
			}
		}

		/// <summary>
		/// Reads one value of the given type. Returns false, leaving value as it was, when the packet
		/// ends first.
		/// </summary>
		public static bool Read(PacketRecv packet, Type type, ref object value)
		{
			ulong raw;
			if (type.IsEnum)
			{
				Type under = Enum.GetUnderlyingType(type);
				// The width comes from the underlying type, for example 1 for byte and 4 for int,
				// which matches WriteInteger.
				int size = Marshal.SizeOf(under);
				if (!packet.ReadRaw(size, out raw))
					return false;
				// SignExtend makes a negative value survive: an sbyte enum read as 0xFF becomes
				// -1, not 255.
				value = Enum.ToObject(type, SignExtend(raw, size, under));
				return true;
			}

			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean:	if (!packet.ReadRaw(1, out raw)) return false; value = raw != 0; return true;
				case TypeCode.Byte:		if (!packet.ReadRaw(1, out raw)) return false; value = (byte)raw; return true;
				case TypeCode.SByte:	if (!packet.ReadRaw(1, out raw)) return false; value = (sbyte)(byte)raw; return true;
				case TypeCode.Int16:	if (!packet.ReadRaw(2, out raw)) return false; value = (short)(ushort)raw; return true;
				case TypeCode.UInt16:	if (!packet.ReadRaw(2, out raw)) return false; value = (ushort)raw; return true;
				case TypeCode.Char:		if (!packet.ReadRaw(2, out raw)) return false; value = (char)raw; return true;
				case TypeCode.Int32:	if (!packet.ReadRaw(4, out raw)) return false; value = (int)(uint)raw; return true;
				case TypeCode.UInt32:	if (!packet.ReadRaw(4, out raw)) return false; value = (uint)raw; return true;
				case TypeCode.Int64:	if (!packet.ReadRaw(8, out raw)) return false; value = (long)raw; return true;
				case TypeCode.UInt64:	if (!packet.ReadRaw(8, out raw)) return false; value = raw; return true;
				case TypeCode.Single:	if (!packet.ReadRaw(4, out raw)) return false; value = BitConverter.ToSingle(BitConverter.GetBytes((int)(uint)raw), 0); return true;
				case TypeCode.Double:	if (!packet.ReadRaw(8, out raw)) return false; value = BitConverter.Int64BitsToDouble((long)raw); return true;
				case TypeCode.String:	return ReadString(packet, ref value);
			}

			if (type.IsArray)
				return ReadArray(packet, type.GetElementType(), -1, ref value);

			return ReadRecord(packet, type, ref value);
		}

		static long SignExtend(ulong raw, int size, Type under)
		{
			switch (Type.GetTypeCode(under))
			{
				case TypeCode.SByte:	return (sbyte)(byte)raw;
				case TypeCode.Int16:	return (short)(ushort)raw;
				case TypeCode.Int32:	return (int)(uint)raw;
				default:				return (long)raw;
			}
		}

		static bool ReadString(PacketRecv packet, ref object value)
		{
			ulong count;
			if (!packet.ReadRaw(2, out count))
				return false;
			string text;
			// The u16 count names UTF-16 units, so ReadText needs twice that many bytes.
			if (!packet.ReadText((int)count, out text))
				return false;
			value = text;
			return true;
		}

		static bool ReadArray(PacketRecv packet, Type element, int fixedCount, ref object value)
		{
			int count = fixedCount;
			if (count < 0)
			{
				ulong raw;
				if (!packet.ReadRaw(2, out raw))
					return false;
				// A counted array holds at most 65535 elements.
				count = (int)raw;
			}

			// A new array replaces any array the caller passed in, and value is only assigned once
			// every element has been read.
			Array array = Array.CreateInstance(element, count);
			for (int i = 0; i < count; ++i)
			{
				// Each element starts as the element type's default, so a null class element gets
				// a new record from ReadRecord.
				object item = array.GetValue(i);
				if (!Read(packet, element, ref item))
					return false;
				array.SetValue(item, i);
			}
			value = array;
			return true;
		}

		static bool ReadRecord(PacketRecv packet, Type type, ref object value)
		{
			// A struct arrives boxed, so the fields set below land in the box the caller unboxes.
			object record = value ?? NewRecord(type);
			foreach (FieldInfo field in FieldsOf(type))
			{
				object fieldValue = field.GetValue(record);
				bool ok = field.FieldType.IsArray
					? ReadArray(packet, field.FieldType.GetElementType(), FixedCount(field), ref fieldValue)
					: Read(packet, field.FieldType, ref fieldValue);
				if (!ok)
					return false;
				// Fields are stored as they are read, so when a later field fails, a class
				// instance the caller passed in keeps the fields already read.
				field.SetValue(record, fieldValue);
			}
			value = record;
			return true;
		}

		static object NewRecord(Type type)
		{
			// The true argument also allows a non-public parameterless constructor.
			return Activator.CreateInstance(type, true);
		}

		static int FixedCount(FieldInfo field)
		{
			MarshalAsAttribute marshal = (MarshalAsAttribute)Attribute.GetCustomAttribute(field, typeof(MarshalAsAttribute));
			// Only a ByValArray SizeConst fixes the count; any other MarshalAs on the field leaves
			// the u16 count prefix in use.
			if (marshal != null && marshal.Value == UnmanagedType.ByValArray)
				return marshal.SizeConst;
			return -1;
		}

		static FieldInfo[] FieldsOf(Type type)
		{
			// The cache is static and shared by every packet, so its lookup and insert are done
			// under one lock.
			lock (recordFields)
			{
				FieldInfo[] fields;
				if (!recordFields.TryGetValue(type, out fields))
				{
					fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
					// Reflection does not promise declaration order; the metadata token does.
					Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
					recordFields.Add(type, fields);
				}
				return fields;
			}
		}
	}
}
