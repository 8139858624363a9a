/*
 * Returns this object to the pool destructTime seconds after each enable, then runs the optional
 * callback; a zero time turns the timer off.
 */
using UnityEngine;
using System.Collections;

public class Fx_AutoDestruct : MonoBehaviour
{
	public delegate void DestroyCallBack();

	public float destructTime = 1.0f;

	public DestroyCallBack _callBack;
	
	void OnEnable()
	{
		if ( (destructTime != 0f) )
			this.StartCoroutine( "DelayDelete" );
	}
	
	IEnumerator DelayDelete()
	{
		yield return new WaitForSeconds( destructTime );
		SpawnPool.Disable(gameObject);
		
		if ( _callBack != null )
		{
			_callBack();
		}
	}
	
	public void ResetDelay(float time)
	{
		// The coroutine is started by name so it can be stopped by name here. Unlike OnEnable, a
		// zero time still restarts it.
		StopCoroutine("DelayDelete");
		destructTime = time;
		StartCoroutine("DelayDelete");
	}
}
