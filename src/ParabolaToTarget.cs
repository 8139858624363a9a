/*
 * Flies the object along a ballistic arc. SetTarget solves gravity, launch speeds and flight time
 * from start, target, height and highestPointTime. FixedUpdate then places the object by the
 * closed-form position for the elapsed time and stops once that time passes arrivalPointTime.
 */
using UnityEngine;

public class ParabolaToTarget : MonoBehaviour 
{
	private Vector3 startPos = Vector3.zero;
	private Vector3 arrivalPos = Vector3.zero;
	private float xAxisSpeed = 0.0f;  
	private float yAxisSpeed = 0.0f;  
	private float zAxisSpeed = 0.0f;
	
	private float accelerationGravity = 0.0f;
	
	private float lapseTime = 0.0f;
	/// <summary>
	/// Seconds from launch to the apex; must be set before SetTarget, which divides by its square.
	/// </summary>
	public float highestPointTime = 0.0f;
	private float arrivalPointTime = 0.0f;
	
	public float height = 0.0f;
	private float highestPointHeight = 0.0f;
	
	private bool isArrivalHighestPoint = false;

	// Use this for initialization
	void Start () 
	{
	}
	
	// FixedUpdate is called once per frame
	void FixedUpdate () 
	{
		lapseTime += Time.deltaTime;
		if (lapseTime > arrivalPointTime) 
		{
			return;
		} 
		
		float x = startPos.x + xAxisSpeed * lapseTime;  
		float y = startPos.y + yAxisSpeed * lapseTime - 0.5f * accelerationGravity * lapseTime * lapseTime;  
		float z = startPos.z + zAxisSpeed * lapseTime;  
		transform.position = new Vector3(x, y, z);  
		
		if(transform.position.y < highestPointHeight && !isArrivalHighestPoint)
		{
			// Until the apex height is reached the object faces along its displacement from the
			// start; afterwards it looks at the target, and the flag keeps it that way.
			transform.LookAt(transform.position + (transform.position - startPos));  
		}
		else
		{
			transform.LookAt(arrivalPos);  
			isArrivalHighestPoint = true;
		}
	}
	
	public void SetTarget(Vector3 _startPos,Vector3 _targetPos)
	{
		lapseTime = 0.0f;
		isArrivalHighestPoint = false;
		
		startPos = _startPos;
		arrivalPos = _targetPos;
		
		float _height = height;
		
		// 确定抛物线最高点
		if(arrivalPos.y > _startPos.y)
		{
			highestPointHeight = arrivalPos.y + _height;
		}
		else
		{
			highestPointHeight = startPos.y + _height;
		}
		
		// 计算加速度
		float riseHeight = highestPointHeight - startPos.y;
		// Example: a rise of 2 with highestPointTime 1 gives gravity 4 and, below, a launch speed
		// of sqrt(2*4*2) = 4, which peaks exactly at t = 1.
		accelerationGravity = 2.0f * riseHeight / (highestPointTime * highestPointTime);
		
		// 计算Y轴初始速度
		yAxisSpeed = Mathf.Sqrt(2 * accelerationGravity * riseHeight);  
		
		
		// 计算到达终点的时间
		float b = -2 * yAxisSpeed;  
		float c = 2 * (arrivalPos.y - startPos.y);  
		// Takes the larger root of ½g t² - v0 t + (target.y - start.y) = 0; with g=4, v0=4, target.y - start.y = 1, t =
		// (8+√32)/8 ≈ 1.71 s.
		arrivalPointTime = (-b + Mathf.Sqrt(b * b - 4 * accelerationGravity * c)) / (2 * accelerationGravity); 
		
		//计算速度
		xAxisSpeed = (arrivalPos.x - startPos.x) / arrivalPointTime;
		zAxisSpeed = (arrivalPos.z - startPos.z) / arrivalPointTime; 
	}
}
