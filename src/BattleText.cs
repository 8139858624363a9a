/*
 * Each time the text is enabled, it restarts a countdown that hands it back to BattleTextPool
 * after lifeTime seconds.
 */
using System.Collections;
using UnityEngine;

public class BattleText : MonoBehaviour
{
	public int ResourceIndex{get;set;}
	public UILabel uiLabel;	  
	public NcCurveAnimation ani;
	public TweenAlpha tweenAlpha;  
	public float lifeTime;

	void OnEnable ()
    {
		ResetDelay();
	}

	IEnumerator DelayDelete()
	{
		yield return new WaitForSeconds(lifeTime);

		BattleTextPool.Push(this);

		yield break;
	}


	void ResetDelay ()
	{
		// Stopping by name first keeps just one countdown running.
		StopCoroutine ("DelayDelete");
		StartCoroutine("DelayDelete");
	}
}
