/*
 * Moves the object in a straight line to a target with iTween, turning it to face along the path.
 */
using UnityEngine;

public class StraightToTarget : MonoBehaviour
{
	public void SetTarget(Vector3 _targetPos, float _movementTime)
	{
		// A time of zero or less becomes 0.5 seconds.
		if(_movementTime <= 0.0f)
		{
			_movementTime = 0.5f;
		}
		
		iTween.MoveTo(gameObject, iTween.Hash("position", _targetPos, "easetype", "linear", "orienttopath", true, "time", _movementTime));
	}
}
