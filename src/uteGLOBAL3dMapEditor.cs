/*
 * Holds one static flag, isEditorRunning, readable without any instance.
 */
using UnityEngine;


public class uteGLOBAL3dMapEditor : MonoBehaviour {
	public static bool isEditorRunning = false;
}
