/*
 * While the shared camera event is Focus, moves the main camera from `from` to `to` over half a
 * second, easing along the battle controller's interpolation curve. Play sets the event and starts
 * the timer; Stop clears the event.
 */
using UnityEngine;

public class CameraFocusPlayer : MonoBehaviour
{
	float startTime;
	float playTime = 0.5f;
	AnimationCurve aniCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;

	public void Play()
	{
		CameraControler.Event = CameraControler.EventType.Focus;
		startTime = Time.time;
		aniCurve = BattleController.Instance.cameraInterpolation;
	}

	public void Stop()
	{
		CameraControler.Event = CameraControler.EventType.None;
	}

	// Update is called once per frame
	void Update ()
	{
		if(CameraControler.Event != CameraControler.EventType.Focus) {
			return;
		}

		float elapsTime = Time.time - startTime;
		float clampedTime = 1.0f;
		float nodFrac = 0.0f;

		if(elapsTime < playTime) {
			clampedTime = elapsTime / playTime;
		} else {
			// clampedTime stays at 1 here, so this frame puts the camera exactly on `to`.
			CameraControler.FinishFocusMoving();
		}

		nodFrac = aniCurve.Evaluate(clampedTime);
		Vector3 cameraFocusDir = to - from;
		float d = cameraFocusDir.magnitude;
		cameraFocusDir.Normalize();
		if (Camera.main) {
			Camera.main.transform.position = from + cameraFocusDir * d * nodFrac;
		}
	}
}
