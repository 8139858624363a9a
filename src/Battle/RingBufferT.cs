/// <summary>
/// Fixed ring of Count slots, written one after another and wrapping around; once full, each new
/// entry replaces the oldest. Empty slots hold the default value. (The non-generic RingBuffer is
/// the network's byte buffer.)
/// </summary>
public class RingBuffer<T>
{
    private T[] buffer;
    private int position;          // next slot to write

    public RingBuffer(int count)
    {
        buffer = new T[count];
        position = 0;
    }

    /// <summary>
    /// Number of slots, filled or not.
    /// </summary>
    public int Count
    {
        get { return buffer.Length; }
    }

    /// <summary>
    /// The slot the next Add writes; the newest entry sits one before it.
    /// </summary>
    public int GetPosition()
    {
        return position;
    }

    /// <summary>
    /// Any index is taken around the ring, so -1 is the last slot.
    /// </summary>
    public T this[int index]
    {
        get { return buffer[Wrap(index)]; }
        set { buffer[Wrap(index)] = value; }
    }

    /// <summary>
    /// Writes the item over the oldest slot and returns what stood there, the default value while
    /// the ring is not yet full.
    /// </summary>
    public T AddAndGetOld(T item)
    {
        T old = buffer[position];
        buffer[position] = item;
        position = (position + 1) % buffer.Length;
        return old;
    }

    private int Wrap(int index)
    {
        int count = buffer.Length;
        return ((index % count) + count) % count;
    }
}
