/*
 * On disable, resets this object's UIToggle to startsActive when autoInit is set. This is skipped
 * once application quit has set the static isShuttingDown flag, which all instances share.
 */
using UnityEngine;

// 인스턴스가 OnDisable()될때 체크되는 토글버튼을 시작시부터 다시 체크되어 있도록..
public class ToggleEX : MonoBehaviour 
{
	public bool autoInit = true;
	private UIToggle toggle;
	
	public static bool isShuttingDown = false;
	
	void OnEnable()
	{
		if(toggle == null) {
		   	toggle = GetComponent<UIToggle>();
		}
	}
	
	void OnDisable()
	{
		if (!isShuttingDown) 
		{
			if(!autoInit) return;	
			if(toggle != null) toggle.Set(toggle.startsActive);
		}
	}
	
	void OnApplicationQuit()
	{
		isShuttingDown = true;
	}
}
