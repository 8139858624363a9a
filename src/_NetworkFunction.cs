/// <summary>
/// Handler that takes a received packet and returns a bool result.
/// </summary>
public delegate bool _NetworkFunction(ClientNetwork.PacketRecv kPacketRecv);
