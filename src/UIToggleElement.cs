/*
 * Switches a set of Images and Texts between an on look and an off look. With changeGameObject
 * set, images are shown or hidden instead of recoloured; texts are always tinted with onColor or
 * offColor. Both colours default to white, so the tint shows no change until they are set.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIToggleElement : MonoBehaviour 
{
	public bool changeGameObject;
	
	public Image[] images;
	public Text[] texts;
	
	public Color onColor = Color.white;
	public Color offColor = Color.white;
	
	/// <summary>
	/// Example: SetActive(false) with changeGameObject hides every image and tints every text with
	/// offColor.
	/// </summary>
	public void SetActive(bool _active)
	{
		int _length = 0;
		if(_active)
		{
			_length = images.Length;
			if(changeGameObject)
			{
				for (int i = 0; i < _length; i++)
				{
					images[i].gameObject.SetActive(_active);
				}
			}
			else
			{
				for (int i = 0; i < _length; i++)
				{
					images[i].color = onColor;
				}
			}
			
			_length = texts.Length;
			for (int i = 0; i < _length; i++)
			{
				texts[i].color = onColor;
			}
		}
		else
		{
			_length = images.Length;
			if(changeGameObject)
			{
				for (int i = 0; i < _length; i++)
				{
					images[i].gameObject.SetActive(_active);
				}
			}
			else
			{
				for (int i = 0; i < _length; i++)
				{
					images[i].color = offColor;
				}
			}
			
			_length = texts.Length;
			for (int i = 0; i < _length; i++)
			{
				texts[i].color = offColor;
			}
		}
	}
}
