/*
 * Sends a pooled item in a hop from its spawn point to a random landing spot, then returns it to
 * the pool. OnEnable first fills the four bezierPoint entries, then starts MoveDirection, which
 * reads them. Each fixed step moves body along the curve, and during the first 80% of the path it
 * spins body once about X. After the path ends, it waits duration seconds and then calls
 * SpawnPool.Disable.
 */
using UnityEngine;
using System.Collections;

public class ItemPocket : MonoBehaviour
{
    public Transform body;
	public float	radius;
    private float destMagnitude;

    public float moveSpeed = 1.0f;
    public float makeHeightPoint = 1.0f;
    public float duration = 0.5f;

	/// <summary>
	/// Control points in order: start, two raised controls, landing point; SetRandomDirection must
	/// fill them before MoveDirection runs.
	/// </summary>
	private Vector3[]	bezierPoint=new Vector3[4];

    void OnEnable()
    {
        SetRandomDirection();	//앵간하면 원점 중심 원 범위내 랜덤값 리턴.
        StartCoroutine(MoveDirection());
    }

    void DisableActive()
    {
        SpawnPool.Disable(gameObject);
    }

    IEnumerator MoveDirection()
    {
        float _t = 0.0f;
        float rotateAngle = 0.0f;

        while (_t <= 1.0f)
        {
            // Each fixed step adds fixedDeltaTime*moveSpeed; with a 0.02 step and moveSpeed 1 the
            // hop takes about 50 steps.
            _t += Time.fixedDeltaTime * moveSpeed;
            body.position = Bezier.GetPoint(bezierPoint[0], bezierPoint[1], bezierPoint[2], bezierPoint[3], _t);

            if (_t <= 0.8f)
            {
                // Maps _t from 0..0.8 onto one full turn, e.g. _t 0.4 gives 180 degrees.
                rotateAngle = (360.0f * _t) / 0.8f;
                if (rotateAngle <= 360.0f)
                    body.localRotation = Quaternion.Euler(rotateAngle, 0.0f, 0.0f);
            }

            yield return new WaitForFixedUpdate();
        }

        Invoke("DisableActive", duration);
    }

    void SetRandomDirection()
    {
		bezierPoint [0] = transform.position;	
		Vector2 radiusVec = Random.insideUnitCircle * radius;
		Vector3 tempdir = new Vector3(radiusVec.x, 0.0f, radiusVec.y);
		// Distance lies between Max(0.5, radius-2) and radius, e.g. radius 5 gives 3 to 5.
		Vector3 vec = tempdir.normalized * Random.Range(Mathf.Max(0.5f,radius-2), radius);

		RaycastHit hitInfo;

		LayerMask mask = 1<<LayerMask.NameToLayer("Land");
		// Casts down from 100 above the target for 300 units, so land from 100 above to 200 below
		// the start height is found.
		if(Physics.Raycast(bezierPoint[0] + vec + Vector3.up*100.0f, -Vector3.up, out hitInfo, 300.0f,mask)){
			bezierPoint[3]=hitInfo.point+Vector3.up * 0.2f;
			vec=bezierPoint[3]-bezierPoint[0];
			// Controls sit at 30% and 70% of the way and are raised by the landing height plus
			// makeHeightPoint, which gives the arc.
			bezierPoint[1]=bezierPoint[0]+vec*0.3f+new Vector3(0.0f,bezierPoint[3].y + makeHeightPoint, 0.0f);
			bezierPoint[2]=bezierPoint[0]+vec*0.7f+new Vector3(0.0f,bezierPoint[3].y + makeHeightPoint, 0.0f);
		}else{//맞은게없으면 보정해주어져야대
			// With no ground below, the item lands 0.3 units from the start in the chosen
			// direction.
			vec = tempdir.normalized * 0.3f;
			bezierPoint[3]=transform.position+vec+Vector3.up * 0.2f;
			vec=bezierPoint[3]-bezierPoint[0];
			bezierPoint[1]=bezierPoint[0]+vec*0.3f+new Vector3(0.0f,bezierPoint[3].y + makeHeightPoint, 0.0f);
			bezierPoint[2]=bezierPoint[0]+vec*0.7f+new Vector3(0.0f,bezierPoint[3].y + makeHeightPoint, 0.0f);
		}

		tempdir.y = 0; transform.forward = tempdir;	
	}

	void OnDrawGizmos(){
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, radius);
		
	}
}
