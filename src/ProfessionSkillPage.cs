/*
 * A page whose Start and Update methods do nothing.
 */
using UnityEngine;

public class ProfessionSkillPage : RevertiblePage
{
	void Start()
	{
	}
	
	void Update()
	{
	}
}
