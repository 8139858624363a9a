/*
 * ProfessionSkillBase subclass whose Start and Update bodies are empty.
 */
using UnityEngine;

public class EnchantPage : ProfessionSkillBase
{
	void Start ()
    {
	}
	
	void Update ()
    {
	
	}
}
