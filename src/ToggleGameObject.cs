/*
 * Shows one of two objects to mirror a Toggle's state; each enable turns the toggle off, and
 * OnClick copies isOn to toggleOn and its opposite to toggleOff.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleGameObject : MonoBehaviour
{
	protected Toggle uiToggle;
	public GameObject toggleOn;
	public GameObject toggleOff;

	void Awake()
	{
		uiToggle = GetComponent<Toggle>();
	}

	void OnEnable()
	{
		InitToggleButton();
	}

	public void InitToggleButton()
	{
		// This does not update toggleOn or toggleOff itself.
		uiToggle.isOn = false;
	}

	public virtual void OnClick()
	{
		if (uiToggle)
		{
			if (toggleOn)
			{
				toggleOn.SetActive(uiToggle.isOn); 
			}

			if (toggleOff)
			{
				toggleOff.SetActive(!uiToggle.isOn);
			}
		}
	}
}
