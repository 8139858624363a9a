/// <summary>
/// What the Hive sign-in SDK has told the game about this device and player. HiveMgr fills it
/// from the SDK's results; the login request sends vid, session token, device name and did.
/// Fields, not properties, because the packet writer takes them by ref.
/// </summary>
public static class HiveData
{
	public static bool _inited = false;
	public static HiveMgr.State _state = HiveMgr.State.Invalid;
	public static bool _isAuthorized = false;

	public static long _did = 0;
	public static string _deviceName = string.Empty;

	public static string _uid = null;
	public static long _vid = 0;
	public static string _sessionToken = string.Empty;

	public static string _hiveId = string.Empty;
	public static string _profileImageURL = string.Empty;
	public static bool _isFaceBook = false;
}
