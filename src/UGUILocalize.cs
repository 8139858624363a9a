/*
 * Treats the Text's authored content as a localization key. In Awake it trims the text, stores it
 * as the key and replaces the text with the looked-up string. ResetString repeats the lookup with
 * the stored key.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGUILocalize : MonoBehaviour {

    private string key;
    public string LocalizeKey { get { return key; } }

	// Use this for initialization
	void Awake () {
        Text text = transform.GetComponent<Text>();
        if (text)
        {
            // The key is captured once; after Awake the Text holds the translation, not the key.
            key = text.text.Trim();
            text.text = Localization.Get(key);
        }
    }

    public void ResetString()
    {
        Text text = transform.GetComponent<Text>();
        if (text)
        {
            text.text = Localization.Get(key);
        }
    }
}
