/*
 * Keeps a static reference to the most recently awakened instance. On disable it sends ApplyOption
 * to each direct child before saving PlayerPrefs, so the option check boxes write their values
 * before the save.
 */
using UnityEngine;

public class OptionWindow : LobbyPopup {

	public static OptionWindow Instance;

	void Awake(){
		Instance = this;    
	}

	protected override void OnDisable()
	{
		foreach( Transform child in this.transform )
		{
			// Only direct children get the message, and DontRequireReceiver lets children without
			// an ApplyOption method pass silently.
			child.SendMessage("ApplyOption", SendMessageOptions.DontRequireReceiver);
		}
		ApplyOption();
		base.OnDisable();
	}

	void ApplyOption(){
        PlayerPrefs.Save();
	}
}
