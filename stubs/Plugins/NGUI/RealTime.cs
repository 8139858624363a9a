// Stand-in for NGUI: RealTime, the time that passes whatever Time.timeScale is.
using UnityEngine;

public class RealTime : MonoBehaviour
{
	public static float time { get { return Time.realtimeSinceStartup; } }

	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
