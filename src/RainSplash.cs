/*
 * Spawns rain splash effects at random points on Land-layer ground inside a landSize rectangle
 * around this object. After one frame, the splash prefab is passed to SpawnPool.InstantiatePrefab
 * with a count of 100, then CreateSplash repeats every interval seconds. Once that repetition has
 * begun, enabling the component restarts it and disabling the component cancels it.
 */
using UnityEngine;
using System.Collections;

public class RainSplash : MonoBehaviour {

	public GameObject splashPrefab;
	int layerMask;
	bool splashing;
	public Vector2 landSize = new Vector2(10, 10);
	public float interval = 0.1f;

	// Use this for initialization
	void Start () 
	{
		layerMask = 1 << LayerMask.NameToLayer("Land");
		StartCoroutine(Spawn());
	}

	IEnumerator Spawn()
	{
		yield return new WaitForEndOfFrame();
		SpawnPool.InstantiatePrefab (splashPrefab, new Vector3(1000, 0, 1000), Quaternion.identity, 100);
		
		splashing = true;
		InvokeRepeating("CreateSplash", 0, interval);
	}

	void OnEnable()
	{
		if (splashing)
		{
			this.CancelInvoke("CreateSplash");
			InvokeRepeating("CreateSplash", 0, interval);
		}
	}

	void CreateSplash()
	{
		if(SpawnPool.Instance == null) return;
		// Example: a landSize of (10, 10) picks x and z in [-5, 5]; the ray then starts 100 units
		// above and hits only Land colliders.
		float x = UnityEngine.Random.Range(-landSize.x * 0.5f, landSize.x * 0.5f);
		float y = 100;
		float z = UnityEngine.Random.Range(-landSize.y * 0.5f, landSize.y * 0.5f);
		//Create at Random Point
		Vector3 pos = new Vector3(x, y, z) + this.transform.position;
		
		//Calculate Contact Point
		RaycastHit rayHit = new RaycastHit();
		rayHit.distance = Mathf.Infinity;
		
		Ray ray = new Ray(pos, Vector3.down);
		
		//Has Contact
		if(Physics.Raycast(ray, out rayHit, Mathf.Infinity, layerMask))
		{
			Vector3 hitPoint = rayHit.point;
			// The spawn point is lifted 0.1 so the splash sits just above the ground surface.
			hitPoint.y += 0.1f;
			SpawnPool.Spawn(splashPrefab, hitPoint, Quaternion.identity, null);
		}
	}

	void OnDisable()
	{
		this.CancelInvoke("CreateSplash");
	}

	void OnDestroy()
	{
		this.CancelInvoke("CreateSplash");
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		Vector3 v = new Vector3(landSize.x, 10, landSize.y);
		Gizmos.DrawWireCube(this.transform.position, v);
	}
}
