/// <summary>
/// Stores received bytes in a 65536-byte array. index marks where unread data starts, length counts
/// the unread bytes, and size counts the free bytes after them. Forward records bytes appended
/// after the unread data, and Pull records bytes consumed from the front. Prepare calls Arrange
/// when free space runs low, which moves the unread bytes back to offset 0.
/// </summary>
public class RingBuffer
{
    const int BUFFER_SIZE = 65536;
    /// <summary>
    /// Used as a percent in Prepare, so 1 means compact below 1% free.
    /// </summary>
    const int BUFFER_ARRANGE_RATE = 1;                                  // buffer arrange check rate

    // inner buffer
    public byte[] buffer { get; private set; }

    // buffer info
    public int size { get; private set; }                              // left buffer size
    public int length { get; private set; }                            // use buffer size
    public int index { get; private set; }                             // current buffer pointer

    public RingBuffer() { Init(); }

    /// <summary>
    /// Allocates a fresh array. initialize resets the counters but keeps the existing array.
    /// </summary>
    public void Init()
    {
        this.buffer = new byte[BUFFER_SIZE];
        this.size = BUFFER_SIZE;
        this.length = 0;
        this.index = 0;
    }

    public void initialize()
    {
        this.size = BUFFER_SIZE;
        this.length = 0;
        this.index = 0;
    }

    public void Forward(int offset)
    {
        // check error
        if (this.size < offset) offset = this.size;

        // Keeps index + length + size equal to 65536. Forward moves bytes from free to unread,
        // clamped to the free space.
        this.size -= offset;
        this.length += offset;
    }

    public void Pull(int offset)
    {
        // check error
        if (this.length < offset) offset = this.length;

        // Clamped to the unread length, so over-pulling empties the data instead of going
        // negative.
        this.length -= offset;
        this.index += offset;
    }

    public void Prepare()
    {
        // The threshold is 65536 × 1 × 0.01 = 655.36, so compaction runs once 655 or fewer free
        // bytes remain.
        if (this.size < BUFFER_SIZE * BUFFER_ARRANGE_RATE * 0.01) this.Arrange();
    }

    public void Arrange()
    {
        // prepare new buffer
        byte[] _new_buffer = new byte[BUFFER_SIZE];
        int _new_left = BUFFER_SIZE;

        // move length data to new buffer
        if (this.length > 0)
        {
            // Moves the unread region from index to the start of the new array. Bytes already
            // pulled are dropped.
            System.Array.Copy(this.buffer, this.index, _new_buffer, 0, this.length);
            _new_left -= this.length;
        }

        this.buffer = _new_buffer;
        // Free space becomes 65536 − length with index 0, which keeps the invariant.
        this.size = _new_left;
        this.index = 0;
    }

    public void Copy(RingBuffer _destBuffer)
    {
        // Copies the whole array, not just the unread region. The destination array must be at
        // least as large, or CopyTo throws.
        this.buffer.CopyTo(_destBuffer.buffer, 0);
        _destBuffer.size = this.size;
        _destBuffer.length = this.length;
        _destBuffer.index = this.index;
    }
}
