/*
 * Spins a wait icon clockwise about z by speed degrees per second; at 300, a 0.1-second frame
 * turns it 30 degrees.
 */
using UnityEngine;
using System.Collections;

public class WaitIcon : MonoBehaviour
{
	public float speed		= 300.0f;

	void OnEnable ()
	{
	}

	void Update ()
	{
		Vector3 angle = transform.rotation.eulerAngles;
		angle.z -= RealTime.deltaTime * speed;
		transform.rotation = Quaternion.Euler(angle);
	}

	IEnumerator Rotate ()
	{
		while (true)
		{
			// Rotate instead steps 30 degrees every 0.1 seconds.
			yield return new WaitForSeconds(0.1f);
			Vector3 angle = transform.rotation.eulerAngles;
			angle.z -= 30.0f;
			transform.rotation = Quaternion.Euler(angle);
		}
	}
}
