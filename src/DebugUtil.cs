using UnityEngine;

/// <summary>
/// Logging helpers that pass to Debug.
/// </summary>
public static class DebugUtil
{
	public static void LogError(object message)
	{
		Debug.LogError(message);
	}
}
