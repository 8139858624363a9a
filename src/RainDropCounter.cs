using UnityEngine;

public class RainDropCounter : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Registers this object as live rain for the current frame.
		RainDropChecker.AddCount();
	}
}
