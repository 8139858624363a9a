/*
 * Orbits the main camera around lookAtObject's position, about the world up axis, until it has
 * turned degree degrees at speed degrees per second. Initialize runs on entry and needs the target
 * and a CameraPerspectiveEditor on the main camera, or the action finishes at once. OnUpdate then
 * adds one frame's step, trims any step that would pass the goal, and finishes once IsRotateEnd
 * reports the goal reached.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory(ActionCategory.Camera)]
	[Tooltip("카메라 회전")]
	public class CinematicCameraRotate : FsmStateAction {
		public GameObject lookAtObject;
		public float degree = 90.0f;
		public float speed = 60.0f;

		Vector3 rotateAxis;
		Vector3 viewDirection;
		float currentRotateDegree;

		bool Initialize()
		{
			if (lookAtObject == null)
			{
				return false;
			}

			// This holds the pivot point passed to RotateAround, not an axis.
			rotateAxis = lookAtObject.transform.position;

			CameraPerspectiveEditor cameraPerspecteiveEditor = Camera.main.gameObject.GetComponent<CameraPerspectiveEditor>();
			if (cameraPerspecteiveEditor == null)
			{
				return false;
			}

			viewDirection = cameraPerspecteiveEditor.GetViewDirection();
			viewDirection = Quaternion.Euler(0, degree, 0) * viewDirection;

			currentRotateDegree = 0;
			return true;
		}

		public override void OnEnter() {
			if (!Initialize())
			{
				Finish();
			}
		}

		/// <summary>
		/// currentRotateDegree only grows, so for a negative goal its negation is compared; with
		/// degree -90 the turn ends once 90 degrees are done.
		/// </summary>
		bool IsRotateEnd()
		{
			if (degree > 0 && currentRotateDegree >= degree)
			{
				return true;
			}
			else if (degree < 0 && -currentRotateDegree <= degree)
			{
				return true;
			}

			return false;
		}

		public override void OnUpdate()
		{
			if (!IsRotateEnd())
			{
				float currentSpeed = speed * Time.deltaTime;
				currentRotateDegree += currentSpeed;

				// Example: with degree 90, 80 done and a 20 degree step, the count reaches 100, so
				// the step is cut to 10 and the turn ends exactly on 90.
				if (degree > 0 && currentRotateDegree > degree)
				{
					float deltaDegree = currentRotateDegree - degree;
					currentSpeed = currentSpeed - deltaDegree;
				}
				else if (degree < 0 && -currentRotateDegree < degree)
				{
					float deltaDegree = currentRotateDegree + degree;
					currentSpeed = currentSpeed - deltaDegree;
				}

				// A negative goal turns the other way by using the negated step.
				if (degree > 0)
				{
					Camera.main.gameObject.transform.RotateAround(rotateAxis, Vector3.up, currentSpeed);
				}
				else
				{
					Camera.main.gameObject.transform.RotateAround(rotateAxis, Vector3.up, -currentSpeed);
				}
			}
			else
			{
				currentRotateDegree = degree;
				Finish();
			}
		}
	}
}
