/*
 * Counts frames and every 1/updateRate seconds writes frameCount times updateRate to this object's
 * GUIText, so 60 frames shows "FPS : 60".
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour
{
	
	int frameCount = 0;
	float nextUpdate = 0;
	float fps = 0;
	float updateRate = 1;  // 1 / 초

	void Start()
	{
		
	}
	
	void Update()
	{
		frameCount++;
		if( Time.time > nextUpdate )
		{
			nextUpdate = Time.time + 1 / updateRate;
			fps = (frameCount) * updateRate;
			frameCount = 0;
			
			gameObject.GetComponent<GUIText>().text = "FPS : " + fps;
		}
	}
}
