/*
 * Deactivates the object once disableTime seconds of system clock time have passed since it was
 * enabled or Reset, so Unity's time scale has no effect.
 */
using UnityEngine;

public class Fx_AutoDisable : MonoBehaviour
{
	public System.DateTime startTimeSpan;

	public float disableTime = 1.0f; //초

	public float disableMillisecondTime = 1000.0f; //1000 이면 1초, 100이면 0.1초

	void OnEnable()
	{
		// The millisecond value is always rederived here, e.g. 1.5 seconds gives 1500.
		disableMillisecondTime  = disableTime * 1000.0f;
	
		startTimeSpan = System.DateTime.Now;
	}

	void Update()
	{
		if ((System.DateTime.Now - startTimeSpan).TotalMilliseconds >= disableMillisecondTime)
		{
			gameObject.SetActive(false);
		}
	}

	public void Reset()
	{
		disableMillisecondTime  = disableTime * 1000.0f;

		startTimeSpan = System.DateTime.Now;
	}
}
