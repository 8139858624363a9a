/// <summary>
/// Values of ClientGlobalDefine.gameServerConnected, which other code also tests against 0.
/// </summary>
public enum GAME_SERVER_CONNECT : int
{
	eGAME_SERVER_CONNECT_FALSE = 0,
	eGAME_SERVER_CONNECT_TRUE = 1,
}
