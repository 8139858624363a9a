/*
 * An empty MonoBehaviour test hook whose coroutine only waits for the given number of seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestManager : MonoBehaviour 
{
	void Start()
	{
	}


	IEnumerator DelayTestFunc(float _delay)
	{
		yield return new WaitForSeconds(_delay);
	}

	void XmlLoadTest()
	{
	}
}
