using UnityEngine;

/// <summary>
/// Game log that can be silenced: a message goes to the console only while
/// ClientGlobalDefine.isShowNormalLog is on.
/// </summary>
public static class LogManager
{
	public static void Log(string _message)
	{
		if (ClientGlobalDefine.isShowNormalLog)
		{
			Debug.Log(_message);
		}
	}
}
