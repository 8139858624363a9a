/*
 * Moves this object along a path from its own position to a link node on the target, or to the
 * main camera. The bends come from pathElement offsets, measured in a frame aimed at the target
 * and scaled by the distance, and iTween animates the move at constant speed over arrivalTime.
 */
using UnityEngine;

public class FixedPathProjectile : MonoBehaviour {
	
	Vector3[] path = null;

	public ClientGameDefine.LinkNode linkNode;
	public FixedPathElement[] pathElement = null;
	public float arrivalTime = 1.0f;
	
	void OnDrawGizmos() {
		if(path != null && path.Length > 0) {
			iTween.DrawPath(path);
		}
	}
	
	public void StartProjectile(UnitBase target) {
		
		Transform targetTransform = null;

		if ( linkNode == ClientGameDefine.LinkNode.Link_CurrentCamera || target == null )
			targetTransform = Camera.main.transform;
		else
			targetTransform = target.GetLinkNode(linkNode);

		Vector3 from = this.transform.position;
		Vector3 to = targetTransform.position;
		
		Vector3 up = new Vector3(0f, 1f, 0f);
		
		Vector3 normalDir = to - from;
		float len = Vector3.Magnitude(normalDir);
		normalDir.Normalize();
		
		// The path holds the start, one point per element, then the end.
		int nPathMax = pathElement.Length + 2;
		path = new Vector3[nPathMax];
		
		path[0] = from;
		path[nPathMax - 1] = to;
		
		// Example: from the origin to (0,0,10), len is 10, right is (1,0,0) and up is (0,1,0), so
		// an element with forward 0.5 and up 0.2 gives the point (0,2,5).
		Vector3 right = Vector3.Cross(up, normalDir);
		right.Normalize();
		up = Vector3.Cross(normalDir, right);
		up.Normalize();
		
		for(int i = 1; i < nPathMax - 1; ++i)
		{
			FixedPathElement element = pathElement[i - 1];
			
			Vector3 nextPos = normalDir * element.forward * len;
			nextPos += right * element.right * len;
			nextPos += up * element.up * len;
			
			nextPos += from;
			
			this.path[i] = nextPos;
		}

		this.gameObject.transform.position = from;
		iTween.MoveTo(this.gameObject, iTween.Hash("path", path, "time", arrivalTime, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none));
	}
}
