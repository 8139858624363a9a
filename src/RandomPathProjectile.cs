/*
 * Sends the object to a target along a jittered path. StartProjectile builds points from the
 * current position to an anchor-relative target and offsets each inner point randomly across the
 * travel direction. It then hands the path to iTween for a linear move lasting arrivalTime.
 */
using UnityEngine;

public class RandomPathProjectile : MonoBehaviour 
{
	public ClientGameDefine.LinkNode linkNode;
	public Vector3 offset = Vector3.zero;
	public float pointInterval = 1.0f;
	public float deviation = 1.0f;

	public float arrivalTime = 1.0f;

	Vector3[] path;

	void OnDrawGizmos()
	{
		if (path != null && path.Length > 0)
		{
			iTween.DrawPath(path);
		}
	}

	public void StartProjectile(UnitBase target)
	{
		Transform trans = null;
		// The camera is the anchor for Link_CurrentCamera or a null target; offset is applied
		// along the anchor's own right, up and forward axes.
		if(linkNode == ClientGameDefine.LinkNode.Link_CurrentCamera
		   || target == null)
		{
			trans = Camera.main.transform;
		}
		else
		{
			trans = target.GetLinkNode(linkNode);
		}

		//当前位置
		Vector3 startPos = transform.position;

		//目标位置
		Vector3 targetPos = trans.position;
		targetPos += trans.right * offset.x;
		targetPos += trans.up * offset.y;
		targetPos += trans.forward * offset.z;

		//三维空间的左手坐标系中，两点差积即为Path方向
		Vector3 dir = (targetPos - startPos);
		//两点距离
		float dist = Vector3.Magnitude(dir);
		
		// Example: dist 5 and pointInterval 1 give 5 inner points, 7 in all, spaced 5/6 ≈ 0.83
		// apart; a dist shorter than pointInterval gives only the two endpoints.
		int pointNum = (int)(dist / pointInterval);

		//基础点列表
		int innerPointNum = pointNum;
		pointNum += 2;
		path = new Vector3[pointNum];
		path[0] = startPos;
		path[pointNum - 1] = targetPos;
		
		dir.Normalize();
		//------------计算垂直方向------------
		//以Y轴方向当前Path方向的差积为垂直方向
		Vector3 up = Vector3.up;
		Vector3 vertical = Vector3.Cross(up, dir);
		vertical.Normalize();
		//得到垂直方向的向前
		up = Vector3.Cross(dir, vertical);
		up.Normalize();

		float interval = 0;
		if(innerPointNum > 0)
			interval = dist / (innerPointNum + 1);
		
		//-------------设置中间基础点-------------
		for (int i = 1; i < pointNum - 1; ++i)
		{
			//重新计算水平偏移
			float horOffset = Random.Range(-deviation, deviation);
			float verOffset = Random.Range(-deviation, deviation);
			Vector3 pos = vertical * horOffset + up * verOffset;
				
			pos += dir*(interval * i);

			//真正的位置
			pos += startPos;
			
			path[i] = pos;
		}

		gameObject.transform.position = startPos;

		iTween.MoveTo(gameObject, iTween.Hash(
			"path", path,
			"time", arrivalTime,
			"easetype", iTween.EaseType.linear,
			"looptype", iTween.LoopType.none
		));
	}
}
