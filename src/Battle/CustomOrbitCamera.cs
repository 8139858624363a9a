using UnityEngine;

/// <summary>
/// The skill tool's camera: it circles a target at a distance, and ResetCamera brings it back to
/// the view it started with, turned around the new target.
/// </summary>
public class CustomOrbitCamera : MonoBehaviour
{
	public Transform target;
	public float distance = 10f;
	public float pitch = 20f;		// degrees above the target
	public float yaw = 0f;			// degrees around the target's up axis

	private float startDistance;
	private float startPitch;
	private float startYaw;

	void Awake()
	{
		startDistance = distance;
		startPitch = pitch;
		startYaw = yaw;
	}

	void LateUpdate()
	{
		Apply();
	}

	/// <summary>
	/// Looks at _target again from the starting distance and angles.
	/// </summary>
	public void ResetCamera(Transform _target)
	{
		target = _target;
		distance = startDistance;
		pitch = startPitch;
		yaw = startYaw;
		Apply();
	}

	private void Apply()
	{
		if (target == null)
		{
			return;
		}

		Quaternion rotation = Quaternion.Euler(pitch, yaw, 0f);
		transform.position = target.position - rotation * Vector3.forward * distance;
		transform.rotation = rotation;
	}
}
