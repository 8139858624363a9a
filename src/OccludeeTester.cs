/*
 * Keeps an invisible trigger box stretched along the line from a point 100 units behind the main
 * camera toward player. The box is refreshed every 0.1 s after a 1 s delay.
 */
using UnityEngine;

public class OccludeeTester : MonoBehaviour {

	public GameObject player;
	
	BoxCollider bc;
	GameObject targetObject;

	// Use this for initialization
	void Start () {
		targetObject = new GameObject();
		targetObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		bc = targetObject.AddComponent<BoxCollider>();
		bc.isTrigger = true;
		InvokeRepeating("UpdateCollider", 1.0f, 0.1f);
	}

	public void SetPlayer(GameObject go)
	{
	}

	void UpdateCollider()
	{
		if (bc != null)
		{
			Vector3 fromPos = Camera.main.transform.position - Camera.main.transform.forward * 100;
			Vector3 dir = player.transform.position - fromPos;
			
			targetObject.transform.localPosition = fromPos;
			targetObject.transform.rotation = Quaternion.LookRotation(dir);
			
			float dist = dir.magnitude;
			bc.center = Vector3.zero;
			// The box is centred on that back point, so a length of dist*2 reaches exactly to the
			// player and just as far behind.
			bc.size = new Vector3(0.1f, 0.1f, dist * 2.0f);
		}
	}
}
