/*
 * Shakes a target's local position along one horizontal direction, then puts it back at zero and
 * removes itself. StartDamageShake sets the direction from the target and the camera's right axis
 * and activates the object. Update sums three sine waves, fades them out over playTime, and
 * projects the result onto x and z.
 */
using UnityEngine;

public class DamageShake : MonoBehaviour
{
	public float playTime;
	public float elapseTime;
	public float amplitude;
	public float frequency;
	private float rotate;

	Transform targetTransform;

    // Use this for initialization
	void Start ()
	{
		playTime = 0.2f;
		amplitude = 2.5f;
		frequency = 7;
	}

	public void StartDamageShake(Transform _targetTransform)
	{
		elapseTime = 0f;
		targetTransform = _targetTransform;
		rotate = ClientUtilityDefine.GetRotationFromTwoVector(targetTransform, Camera.main.transform.right);
		gameObject.SetActive(true);
	}

	void Update()
	{
		if(targetTransform == null) {
			return;
		}

		elapseTime += Time.deltaTime;
		if(elapseTime < playTime) {
			// 6.28318 is 2π, so each frequency is in cycles per second; the last factor fades from
			// 1 at the start to 0 at playTime.
			float frac = (Mathf.Sin(6.28318f * elapseTime * frequency) * 30.0f +
				Mathf.Sin(6.28318f * elapseTime * 7 + 0.2f) * amplitude +
				Mathf.Sin(6.28318f * elapseTime * 15 + 0.5f) * 1.1f) * (playTime - elapseTime) / playTime;
			Vector3 pos = targetTransform.localPosition;
			pos.x = Mathf.Cos(rotate) * frac;
			pos.z = Mathf.Sin(rotate) * frac;
			targetTransform.localPosition = pos;
		} else {
			targetTransform.localPosition = Vector3.zero;
			Destroy (this);
			gameObject.SetActive(false);
		}
	}
}
