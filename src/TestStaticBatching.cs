/*
 * Empty Unity component whose Start method does nothing.
 */
using UnityEngine;

public class TestStaticBatching : MonoBehaviour 
{
	void Start () 
	{
	
	}
}
