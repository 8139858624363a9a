/*
 * Shows a skill name for a set time and then hides it; since Awake hides the panel, ShowSkillName
 * must be started as a coroutine from an active object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SkillTagPanel : MonoBehaviour
{
	private Text skillName;

	void Awake()
	{
		skillName = gameObject.GetComponentInChildren<Text>(true);
		gameObject.SetActive(false);
	}	
	
	public IEnumerator ShowSkillName(string _skillName, float showDuration)
	{
		skillName.text = _skillName;

		gameObject.SetActive(true);

		yield return new WaitForSeconds(showDuration);

		gameObject.SetActive(false);	
	}
}
