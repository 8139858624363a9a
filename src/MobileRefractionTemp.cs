/*
 * On Start, builds a separate camera carrying MobileRefraction and linked to this camera; it
 * clears nothing, culls every layer and renders one depth step after this camera.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class MobileRefractionTemp : MonoBehaviour {
	private MobileRefraction refrExe;		

	void Start(){
		GameObject refrCameraObj = new GameObject("RefractionExecute", new System.Type[] {typeof(Camera) });
		Camera refrCamera = refrCameraObj.GetComponent<Camera>();
		refrExe = refrCameraObj.AddComponent<MobileRefraction>();
		
		Camera parentCamera = GetComponent<Camera>();
		refrExe.parentCamera = parentCamera;

		refrCamera.clearFlags = CameraClearFlags.Nothing;
		refrCamera.cullingMask = 0;
		refrCamera.depth = parentCamera.depth + 1.0f;
	}
}
