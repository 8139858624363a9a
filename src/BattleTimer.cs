/*
 * Shows elapsed real time as MM : SS, refreshed every 0.1 seconds once OnStart is called. Pause
 * and Resume freeze the count and continue it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleTimer : MonoBehaviour {
	
	private Text timeText;
	
	public 	 Text GetTimeText 
	{
		get { return timeText;}
	}
	
	private float startTime;
	private float stopTime;
	private bool isPause;
	
	public void OnStart () {
		timeText = this.gameObject.GetComponent<Text>();
		ResetTime();
		InvokeRepeating ("TimeCounting", 0f, 0.1f);
	}
	
	void TimeCounting () {
		//일시 정지
		if(isPause)
		{
			return;	
		}

		// Unscaled time ignores Time.timeScale. For example, 125.7 seconds shows as 02 : 05.
		float sTime = Time.unscaledTime - startTime;
		
		int sMinute = (int) (sTime / 60);
		int sSecond = (int) (sTime % 60);
		
		string m = null;
		if( sMinute < 10)
		{
			m ="0" + sMinute;
		}
		else
		{
			m =sMinute.ToString();
		}
		
		string s =null;
		
		if (sSecond < 10)
		{
			s ="0"+sSecond;
		}
		else
		{
			s =sSecond.ToString();
		}
		
		if(timeText != null)
		{
			timeText.text = m + " : " + s; 
		}
	}
	
	public void ResetTime()
	{
		startTime = Time.unscaledTime;
	}
	
	public void Pause()
	{
		//이미 일시정지 상태라면, return 시킨다.
		if(isPause)
		{
			return;
		}
		
		stopTime = Time.unscaledTime - startTime;
		isPause = true;
	}
	
	public void Resume()
	{
		//이미 재계 상태라면, return 시킨다.
		if(!isPause)
		{
			return;
		}
		
		// Shifts the start back so paused time is skipped. With a start of 10, pausing at 70
		// stores 60, and resuming at 100 sets the start to 40.
		startTime = Time.unscaledTime - stopTime;
		isPause = false;
	}
}
