/// <summary>
/// Raid mail entry with masterName, room name, friend and raid ids, room number and a read flag.
/// </summary>
public struct RaidMailData
{
	public string masterName;

	public string roomName;

	public long friendID;

	public uint raidUID;

	public uint roomNumber;

	public bool isRead;
}
