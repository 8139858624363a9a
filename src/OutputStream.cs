/*
 * Appends values in machine byte order at ringBuffer.index+length, then calls Forward to extend
 * the buffered data by the bytes written. Before each write, ManageBuffer compares ringBuffer.size
 * with the bytes about to be written and calls Arrange when size is smaller. Fixed-size values
 * copy the bytes from BitConverter. Strings are UTF-16 text placed in a field of the width the
 * caller gives. The packet classes call these in wire order inside WriteData.
 */
using System;
using System.Text;
using UnityEngine;

public class OutputStream {
    private RingBuffer ringBuffer;
	public OutputStream(RingBuffer ringBuffer) {
		this.ringBuffer = ringBuffer;
	}

	/// <summary>
	/// Called before every write with that write's byte count; nothing happens when size is at
	/// least that large.
	/// </summary>
	private void ManageBuffer(int size) {
		if (ringBuffer.size < size) {
			ringBuffer.Arrange();			
		} 
    }

    /** Write */
    public void WriteBool(bool val) {
        int size = 1;
        this.ManageBuffer(size);
        Array.Copy(BitConverter.GetBytes(val), 0, ringBuffer.buffer, ringBuffer.index+ringBuffer.length, size);
        ringBuffer.Forward(size);
    }
    public void WriteSByte(sbyte val) {
        int size = 1;
        this.ManageBuffer(size);
        ringBuffer.buffer[ringBuffer.index+ringBuffer.length] = (byte)val;
        ringBuffer.Forward(size);
    }
    public void WriteInt16(Int16 val) {
        int size = 2;
        this.ManageBuffer(size);
        Array.Copy(BitConverter.GetBytes(val), 0, ringBuffer.buffer, ringBuffer.index+ringBuffer.length, size);
        ringBuffer.Forward(size);
    }
    public void WriteInt(Int32 val) {
        int size = 4;
        this.ManageBuffer(size);
        Array.Copy(BitConverter.GetBytes(val), 0, ringBuffer.buffer, ringBuffer.index+ringBuffer.length, size);
        ringBuffer.Forward(size);
    }
    public void WriteInt64(Int64 val) {
        int size = 8;
        this.ManageBuffer(size);
        Array.Copy(BitConverter.GetBytes(val), 0, ringBuffer.buffer, ringBuffer.index+ringBuffer.length, size);
        ringBuffer.Forward(size);
    }
    public void WriteByte(byte val) {
        int size = 1;
        this.ManageBuffer(size);
        ringBuffer.buffer[ringBuffer.index+ringBuffer.length] = val;
        ringBuffer.Forward(size);
    }
    public void WriteUInt16(UInt16 val) {
        int size = 2;
        this.ManageBuffer(size);
        Array.Copy(BitConverter.GetBytes(val), 0, ringBuffer.buffer, ringBuffer.index+ringBuffer.length, size);
        ringBuffer.Forward(size);
    }
    public void WriteUInt32(UInt32 val) {
        int size = 4;
        this.ManageBuffer(size);
        Array.Copy(BitConverter.GetBytes(val), 0, ringBuffer.buffer, ringBuffer.index+ringBuffer.length, size);
        ringBuffer.Forward(size);
    }
    public void WriteUInt64(UInt64 val) {
        int size = 8;
        this.ManageBuffer(size);
        Array.Copy(BitConverter.GetBytes(val), 0, ringBuffer.buffer, ringBuffer.index+ringBuffer.length, size);
        ringBuffer.Forward(size);
    }
   
    public void WriteDouble(double val) {
        int size = 8;
        this.ManageBuffer(size);
        Array.Copy(BitConverter.GetBytes(val), 0, ringBuffer.buffer, ringBuffer.index+ringBuffer.length, size);
        ringBuffer.Forward(size);
    }
    /// <summary>
    /// Copies val.Length*2 UTF-16 bytes but advances by size, so each string occupies exactly size
    /// bytes. With size 40, "abc" writes 6 bytes and moves the end by 40; the 34 bytes past the
    /// text are not written here. A null val throws.
    /// </summary>
    public void WriteString(string val, int size) {
        this.ManageBuffer(2 + val.Length * 2);
        Array.Copy((Encoding.GetEncoding("unicode").GetBytes(val)), 0, ringBuffer.buffer, ringBuffer.index + ringBuffer.length, val.Length * 2);
        ringBuffer.Forward(size);
    }

	/// <summary>
	/// Hands this stream's ring buffer to RingBuffer.Copy with the destination; does nothing when
	/// there is no ring buffer.
	/// </summary>
	public void Copy(RingBuffer _destBuffer)
	{
		if (ringBuffer == null) return;
		ringBuffer.Copy(_destBuffer);
	}
}
