using Client_Header;

/// <summary>
/// LobbyPage's lobby entry: the request carries the sbyte request version, the reply the hero
/// check result and the accompanied flag.
/// </summary>
public enum FUNCTION : int
{
	USER_LIST	= (int)CLIENT_PROTOCOL.C2S_LOBBY_ENTER,
	LOBBY_ENTER	= (int)CLIENT_PROTOCOL.S2C_LOBBY_ENTER,
}
