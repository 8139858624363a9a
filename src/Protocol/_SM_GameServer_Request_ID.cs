using Client_Header;

/// <summary>
/// The item list as ItemDataManager names it when it clears the login ack for it; the same
/// message as EN_NETWORK.ACK.GET_ITEM_LIST.
/// </summary>
public enum _SM_GameServer_Request_ID : int
{
	SM_GAME_REQUEST_DATA = (int)CLIENT_PROTOCOL.S2C_ITEM_INFO,
}
