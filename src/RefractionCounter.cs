using UnityEngine;

public class RefractionCounter : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Registers this object as needing refraction for the current frame.
		RefractionChecker.AddCount();
	}
}
