/*
 * Shows short on-screen debug messages. Log adds a text unless the same text is already listed,
 * Update ages every entry by the frame time, and OnGUI draws the entries stacked 100 pixels apart.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeviceDebugManager :ISingleton<DeviceDebugManager> {

	float displayTime = 5f;

	class DebugText
	{
		public string text;
		public float time;
	}

	List<DebugText> textList = new List<DebugText>();
	
    GUIStyle guiStyle = new GUIStyle();

	// Use this for initialization
	void Start () 
	{
        guiStyle.fontSize = 30;
	}
	
	// Update is called once per frame
	void Update () 
	{
		for(int i = 0; i < textList.Count; i++)
		{
			textList[i].time += Time.deltaTime;
		}

		// At most one entry older than displayTime is dropped per frame; the break stops the
		// foreach once Remove has changed the list.
		foreach(DebugText data in textList)
		{
			if(data.time > displayTime)
			{
				textList.Remove(data);
				break;
			}
		}
	}

	public void Log(string _text)
	{
		for(int i = 0; i < textList.Count; i++)
		{
			if(textList[i].text == _text)
			{
				return;
			}
		}

		DebugText newText = new DebugText();
		newText.text = _text;
		newText.time = 0f;

		textList.Add(newText);
	}

	void OnGUI()
	{
		for(int i = 0; i < textList.Count; i++)
		{
            GUI.Label(new Rect(10, (i+1)*100, 300, 120), textList[i].text, guiStyle);
		}
	}
}
