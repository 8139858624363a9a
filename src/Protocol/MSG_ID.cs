using Client_Header;

/// <summary>
/// The hero list as AcquiredUnitList names it when it clears the login ack for it; the same
/// message as EN_NETWORK.ACK.GET_ACQUIRED_UNIT_LIST.
/// </summary>
public enum MSG_ID : int
{
	RECV_MY_HERO_LIST = (int)CLIENT_PROTOCOL.S2C_HERO_INFO,
}
