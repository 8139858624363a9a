/*
 * Checks that, after three bytes are forwarded and one is pulled, Arrange shifts the two unread
 * bytes to the buffer's start.
 */
using Xunit;

public class RingBufferTests
{
    [Fact]
    public void ArrangeKeepsUnreadBytesAtTheFront()
    {
        var ring = new RingBuffer();
        ring.buffer[0] = 1; ring.buffer[1] = 2; ring.buffer[2] = 3;
        ring.Forward(3);
        ring.Pull(1);
        ring.Arrange();
        Assert.Equal(0, ring.index);
        Assert.Equal(2, ring.length);
        Assert.Equal(new byte[] { 2, 3 }, new[] { ring.buffer[0], ring.buffer[1] });
        // Size is what remains of 65536 after the two unread bytes: 65536 - 2.
        Assert.Equal(65536 - 2, ring.size);
    }
}
