/*
 * Inspector data for camera sequences: each entry names a transform for the camera root and an
 * ordered clip list, with per-clip flags. Awake adds a controller when the object has none.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class CameraAnimationSet : MonoBehaviour {
  [System.Serializable]
  public struct AnimationClipIinfo
  {
    public bool target;
    public bool showTargets;
    public AnimationClip clip;
  }
  [System.Serializable]
  public struct AnimationIinfo
  {
    public Transform cameraParent;
    public AnimationClipIinfo[] animClipSet;
  }

  public AnimationIinfo[] cameraAnimationList;

  void Awake()
  {
    CameraAnimationController cntlr = GetComponent<CameraAnimationController>();
    
    if( cntlr == null ) {
      cntlr = gameObject.AddComponent<CameraAnimationController>();
    }
  }
}
