/// <summary>
/// A raid room as the server sends it inside the raid match and user-set replies, read whole with
/// PacketRecv.parse: raid id, room number, then 1 when the room is public (fields in this order).
/// </summary>
public struct RaidInfo
{
	public uint m_dwRaidUID;
	public uint m_dwRoomNumber;
	public byte m_byIsPublic;
}
