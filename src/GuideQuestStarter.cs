/*
 * Holds a GuideQuestPage reference; its Awake does nothing.
 */
using UnityEngine;

public class GuideQuestStarter : MonoBehaviour 
{
	public GuideQuestPage gqp;

	void Awake()
	{
		
	}
}
