/*
 * Binds a UIToggle to one of three integer PlayerPrefs keys, chosen by type. Start loads the
 * stored flag into the toggle, with 1 meaning on and any other value meaning off. ApplyOption
 * writes the toggle back and mutes or unmutes sound or BGM through SoundManager; OptionWindow
 * reaches it by name through SendMessage when it is disabled.
 */
using UnityEngine;

public class OptionCheckBox : MonoBehaviour {

	public enum Type
	{
		None,
		SoundMute,
		BGMMute,
		SkillOnOff
	};

	public Type type;

	private UIToggle uiToggle;

	void Start () {
		uiToggle = gameObject.GetComponent<UIToggle>();
		if (uiToggle == null) 
		{
			LogManager.Log("This script need UIToggle");
		}

		Initialize();
	}

	void Initialize()
	{
		// Type None, or a key that was never stored (GetInt then returns 0), leaves the toggle
		// off.
		bool checkBool = false;
		if (type == Type.SoundMute) 
		{
			if( PlayerPrefs.GetInt("SoundMute") == 1 )
				checkBool = true;
		} 
		else if( type == Type.BGMMute )
		{
			if( PlayerPrefs.GetInt("BGMMute") == 1 )
				checkBool = true;
		}
		else if( type == Type.SkillOnOff )
		{
			if( PlayerPrefs.GetInt("SkillOnOff") == 1 )
				checkBool = true;
		}

		uiToggle.value = checkBool;
	}

	void ApplyOption()
	{
		if (type == Type.SoundMute) 
		{
			if( uiToggle.value )
			{
				PlayerPrefs.SetInt("SoundMute", 1);
				SoundManager.Instance.MuteSound(true);
			}
			else
			{
				PlayerPrefs.SetInt("SoundMute", 0);	
				SoundManager.Instance.MuteSound(false);
			}
		} 
		else if( type == Type.BGMMute )
		{
			if( uiToggle.value )
			{
				PlayerPrefs.SetInt("BGMMute", 1);
				SoundManager.Instance.MuteBGM(true);
			}
			else
			{
				PlayerPrefs.SetInt("BGMMute", 0);
				SoundManager.Instance.MuteBGM(false);
			}
		}
		else if( type == Type.SkillOnOff )
		{
			if( uiToggle.value )
			{
				// SkillOnOff is only stored; no manager call is made for it.
				PlayerPrefs.SetInt("SkillOnOff", 1);			
			}
			else
			{
				PlayerPrefs.SetInt("SkillOnOff", 0);	
			}
		}
	}
}
