/*
 * Reads values in machine byte order, through BitConverter, from a RingBuffer's byte array
 * starting at ringBuffer.index. Each Read peeks at index+offset and moves only offset. The bytes
 * are consumed later, when ReadComplete pulls offset bytes from the ring buffer. Each Read first
 * checks that the value fits inside ringBuffer.length and returns false without moving offset if
 * it does not. A caller can therefore stop part-way and retry once more bytes arrive. Strings are
 * UTF-16, two bytes per character.
 */
using UnityEngine;
using System;
using System.Text;

public class InputStream {
    private RingBuffer ringBuffer;
	/// <summary>
	/// Bytes already read past ringBuffer.index in the current pass; nothing is removed from the
	/// ring buffer until ReadComplete.
	/// </summary>
	public int offset;

	public InputStream(RingBuffer ringBuffer) {
		this.ringBuffer = ringBuffer;
		offset = 0;
	}

	/// <summary>
	/// Resets both the read cursor and the underlying buffer, dropping any partly read data.
	/// </summary>
	public void initialize()
	{
		offset = 0;
		ringBuffer.initialize();
	}

    /** Read */
    public bool ReadBool(ref bool val) {
        int size = 1;
        // Fit check used by every Read: with length 3 and offset 2, a 2-byte read needs 4 > 3, so
        // it returns false and offset stays 2.
        if (offset + size <= ringBuffer.length) {
		    val = BitConverter.ToBoolean( ringBuffer.buffer, ringBuffer.index+offset );
            offset += size;
            return true;
        }
        return false;
    }
    public bool ReadSByte(ref sbyte val) {
        int size = 1;
        if (offset + size <= ringBuffer.length) {
		    val = (sbyte)ringBuffer.buffer[ringBuffer.index+offset];
            offset += size;
            return true;
        }
        return false;
    }
    public bool ReadInt16(ref Int16 val) {
        int size = 2;
        if (offset + size <= ringBuffer.length) {
		    val = BitConverter.ToInt16(ringBuffer.buffer, ringBuffer.index+offset);
            offset += size;
            return true;
        }
        return false;
	}
    public bool ReadInt(ref Int32 val) {
        int size = 4;
        if (offset + size <= ringBuffer.length) {
		    val = BitConverter.ToInt32(ringBuffer.buffer, ringBuffer.index+offset);
            offset += size;
            return true;
        }
        return false;
    }
    public bool ReadInt64(ref Int64 val) {
        int size = 8;
        if (offset + size <= ringBuffer.length) {
		    val = BitConverter.ToInt64(ringBuffer.buffer, ringBuffer.index+offset);
            offset += size;
            return true;
        }
        return false;
    }
    public bool ReadByte(ref byte val) {
        int size = 1;
        if (offset + size <= ringBuffer.length) {
		    val = ringBuffer.buffer[ringBuffer.index+offset];
            offset += size;
            return true;
        }
        return false;
    }
    public bool ReadUInt16(ref UInt16 val) {
        int size = 2;
        if (offset + size <= ringBuffer.length) {
		    val = BitConverter.ToUInt16(ringBuffer.buffer, ringBuffer.index+offset);
            offset += size;
            return true;
        }
        return false;
    }
    public bool ReadUInt32(ref UInt32 val) {
        int size = 4;
        if (offset + size <= ringBuffer.length) {
		    val = BitConverter.ToUInt32(ringBuffer.buffer, ringBuffer.index+offset);
            offset += size;
            return true;
        }
        return false;
    }
    public bool ReadUInt64(ref UInt64 val) {
        int size = 8;
        if (offset + size <= ringBuffer.length) {
		    val = BitConverter.ToUInt64(ringBuffer.buffer, ringBuffer.index+offset);
            offset += size;
            return true;
        }
        return false;
    }
    public bool ReadDouble(ref double val) {
        int size = 8;
        if (offset + size <= ringBuffer.length) {
		    val = BitConverter.ToDouble(ringBuffer.buffer, ringBuffer.index+offset);
            offset += size;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Wire form is a UInt16 character count followed by count*2 UTF-16 bytes. A count of 3 needs
    /// 2+6 bytes in total.
    /// </summary>
    public bool ReadStringCompactSize(ref string val) {
        UInt16 len = 0;
        if(ReadUInt16(ref len)) {
			int iLength = Convert.ToInt32(len);
            if (offset + iLength * 2 <= this.ringBuffer.length) {
                val = Encoding.GetEncoding("unicode").GetString( 
                    ringBuffer.buffer, 
                    ringBuffer.index + offset, 
                    iLength * 2 );

                offset += iLength * 2;
                return true;
            }
			// When the text is not fully buffered, the count is backed out so the next attempt
			// rereads it from the same place.
			offset -= 2;
        }
        return false;
    }
    /// <summary>
    /// Wire form is a UInt16 capacity, a UInt16 length, then capacity*2 bytes. Only the first
    /// length*2 bytes are decoded, but offset skips the whole capacity. With capacity 20 and length
    /// 5, 10 bytes are decoded and offset moves 4+40 = 44.
    /// </summary>
    public bool ReadString(ref string val) {
        UInt16 capacity = 0;
        UInt16 len = 0;
        if (ReadUInt16(ref capacity)) {
            if(ReadUInt16(ref len)) {
			    int iCapacity = Convert.ToInt32(capacity);
			    int iLength = Convert.ToInt32(len);

                if (offset + iLength * 2 <= ringBuffer.length &&
                    offset + iCapacity * 2 <= ringBuffer.length)
                {
				    val = Encoding.GetEncoding("unicode").GetString( 
                        ringBuffer.buffer, 
                        ringBuffer.index + offset, 
                        iLength * 2 );

				    offset += iCapacity * 2;
                    return true;
                }
				// Together with the decrement below, this undoes both 2-byte headers when the text
				// is short. If the length read itself failed, only the capacity is undone.
				offset -= 2;
			}
		offset -= 2;
        }
        return false;
    }
     /// <summary>
     /// Commits the bytes read so far by pulling offset bytes off the ring buffer and restarting
     /// the cursor. With offset 0, nothing is pulled.
     /// </summary>
     public void ReadComplete() {
	    if(offset > 0)
	    {
		    ringBuffer.Pull(offset);
		    offset = 0;
	    }
    }
}
