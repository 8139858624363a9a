/*
 * Loads a model from an asset bundle under this object, counting it in the loading screen's
 * totals. After that, each frame turns and moves this object toward the wayPoint transforms in
 * order, and it deactivates itself after the last one.
 */
using UnityEngine;

public class MoveableObject : MonoBehaviour
{
	public Transform[] wayPoint = new Transform[1];
	public float turnSpeed = 2.0f;
	public float acceleration = 0.6f;
	public float contactRange = 0.1f;
	
	public string bundleName;
	public string objectName;
	
	public string animationName;
	
	public Shader shader_;
	
	int currentPoint = 0;
	
	GameObject spawnedUnit;
	
	void Start()
	{		
		// The total is raised before loading so the loading screen waits for this model; the
		// callback raises the loaded count.
		ISingletonWithPrefab<LoadingScreen>.Instance.TotalLoadResourceCount++;
		StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, objectName, InstanceModel, SafeInstantiater.InstantiateType.Unit, true));
	}
	
	bool InstanceModel(UnityEngine.Object obj, string abName)
	{
		if(obj == null) return false;
		
		ClientGameDefine.ResetShader((GameObject)obj, shader_);
		
		spawnedUnit = (GameObject)obj;

		spawnedUnit.transform.parent = transform;
		spawnedUnit.transform.position = transform.position;
		
		UnitDisplay unitDisplay = spawnedUnit.GetComponent<UnitDisplay>();
		if(unitDisplay != null)
		{
			unitDisplay.DefaultAniName = animationName;
			unitDisplay.PlayAnimationWithName(unitDisplay.DefaultAniName);
		}

		int max = spawnedUnit.transform.childCount;
		for (int i = 0; i < max; ++i)
		{
			Transform trans = spawnedUnit.transform.GetChild(i);
			
			if (trans.name == "Link_LeftHand")
			{
				trans.gameObject.SetActive(false);
			}

			if (trans.name == "Link_RightHand")
			{
				trans.gameObject.SetActive(false);
			}
		}
		
		ISingletonWithPrefab<LoadingScreen>.Instance.IncreaseLoadedResourceCount(abName);

		return true;
	}

	void Update()
	{
		if (spawnedUnit == null)
		{
			return;
		}
		Move();
	}
	
	void Move()
	{
		// Past the last waypoint the object deactivates, which also stops Update.
		if (currentPoint >= wayPoint.Length)
		{
			CompleteMovement();
			return;
		}
		
		Vector3 destination = wayPoint[currentPoint].position - transform.position;
		
		// 방향전환
		Quaternion rotation = Quaternion.LookRotation(-destination);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * turnSpeed);
		
		// 위치이동
		transform.position = Vector3.MoveTowards(transform.position, wayPoint[currentPoint].position, Time.deltaTime * acceleration);
		
		// check
		float distance = Mathf.Infinity;
		
		Vector3 contactPoint = wayPoint[currentPoint].position - transform.position;
		// Compared as a squared distance, so a contactRange of 0.1 means about 0.316 units.
		distance = contactPoint.sqrMagnitude; // distance 보다 sqrMagnitude 가 빠르다..
		if (distance < contactRange)
		{
			// 컨택거리 진입시, 다음 목표점으로
			currentPoint++;
		}
		
		if (currentPoint < wayPoint.Length)
		{
			Debug.DrawLine(transform.position, wayPoint[currentPoint].position, Color.red);
		}
	}
	
	// 도착하면 호출됨
	void CompleteMovement()
	{		
		gameObject.SetActive(false);
	}
}
