/*
 * Runs a skill's camera sequence while the skill plays. PlayAniInfo records the caster, its skill
 * and the caster's start position. If camera animation is on, it also takes over the camera's root
 * transform. It then hides the battle UI outside skill-test mode and starts PlayAnimation by name,
 * so that Stop can end it. The coroutine waits out each clip, moves the caster to the first target
 * or back home for each clip, and after the last clip restores the caster, the camera and the
 * speed. Time.timeScale changes only through UpdateSpeed, as the speed rate times the scale set
 * here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CameraAnimationController : MonoBehaviour {
  private CameraAnimationSet.AnimationIinfo aniInfo;
  private Animation ani;
  /// <summary>
  /// True from the coroutine's first step until the last clip ends or Stop runs; it makes
  /// PlayAniInfo drop repeat calls and gates ChangeTimeScaleSpeed.
  /// </summary>
  private bool play = false;
  private GameModel gameModel;
  private UnitBase unitBase;
  private SkillBase skillBase;
  private Vector3 oldPos;
  private Transform cameraParent;


  private bool useCameraAnimation = false;
  private float timeScale = 1f;
  private float currSpeedRate = 1f;

  void Awake()
  {
    ani = GetComponent<Animation>();
    gameModel = GetComponent<GameModel>();

    ani.animatePhysics = true;
  }

  public bool IsPlay()
  {

    return play;
  }
  public void PlayAniInfo( CameraAnimationSet.AnimationIinfo _aniInfo )

  {
    // StartCoroutine runs PlayAnimation up to its first yield at once, so play is already true
    // when this call returns and a second call is dropped.
    if( play == true ) return;

    Time.timeScale = 1f;
    // Only the scale part is reset; the rate from SetSpeedRate is kept and used again when
    // UpdateSpeed runs at the end of the sequence.
    SetTimeScale(1f);

    aniInfo = _aniInfo;

    unitBase = gameModel.OwnerUnit;
    skillBase = gameModel.GetSkill().GetComponent<SkillBase>();

    oldPos = unitBase.transform.localPosition;

    cameraParent = Camera.main.transform;

    if ( useCameraAnimation )
    {
      // 기존 Camera.main 부모가 있어도 그것을 따라가기 전에는 도달하지 않음
      if (cameraParent.parent == null)
      {
        // Gives the camera its own root, so the walk below stops above the camera and Restart can
        // zero the camera inside that root.
        GameObject camParent = new GameObject("CameraParent");
        cameraParent.parent = camParent.transform;
      }

      while (true)
      {
        if (cameraParent.parent != null)
        {
          cameraParent = cameraParent.parent;
        }
        else
        {
          break;
        }
      }

      // 카메라 이동중에 카메라 에디터 기능이 동작하면 카메라가 엉팡됨.
      CameraControler.EnableCameraPerspectiveEditor(false);
    }

    if (StageManager.Mode != SceneMode.SkillTest){
      BattleUI.ShowUI(false);
    }

    StartCoroutine("PlayAnimation");
  }
  public void Stop( )
  {
    play = false;
    Restore();

    StopCoroutine("PlayAnimation");

    ani.animatePhysics = false;
  }
  private void Restore()
  {
    Pause();

    if (BattleUI.Instance)
    {
      BattleUI.Instance.skillSkipButton.OnShowButton(false);
    }
  }
  public void Pause()
  {
    if( useCameraAnimation ) {
      // Detaches the camera root and resets it; the caster goes back below to where it stood
      // before playback.
      cameraParent.parent = null;
      cameraParent.localRotation = Quaternion.identity;
      cameraParent.localPosition = Vector3.zero;
      Camera.main.fieldOfView = CameraControler.prevFov;
    }

    if (unitBase != null)
    {
      unitBase.transform.position = oldPos;
    }
  }
  public void Restart()
  {
    if (useCameraAnimation)
    {
      // Puts the root under the sequence's transform, turned 180° about Y, and the camera at the
      // root's origin with a fixed 27° field of view; Pause later restores the saved field of
      // view.
      cameraParent.parent = aniInfo.cameraParent;
      cameraParent.localPosition = Vector3.zero;
      cameraParent.localRotation = Quaternion.Euler(0f, 180f, 0f);
      Camera.main.transform.localPosition = Vector3.zero;
      Camera.main.transform.localRotation = Quaternion.identity;
      Camera.main.fieldOfView = 27f;
    }
  }
  IEnumerator PlayAnimation()
  {
    play = true;

    if (BattleUI.Instance)
    {
      BattleUI.Instance.skillSkipButton.OnShowButton(true);
    }

    int index = 0;

    CameraControler.Event = CameraControler.EventType.CameraAnimation;
    Transform cameraParent = Camera.main.transform;

    if (useCameraAnimation)
    {
      if( cameraParent.parent == null ) {
        GameObject camParent = new GameObject( "CameraParent" );
        cameraParent.parent = camParent.transform;
      }

      while( true ) {
        if( cameraParent.parent != null ) {
          cameraParent = cameraParent.parent;
        }
        else {
          break;
        }
      }
    }

    Restart();

    // The first target's world position is taken once; the caster stands there during clips
    // flagged target and at oldPos during the others.
    var target = skillBase.GetTargets().FirstOrDefault();

    Vector3 offset = target.transform.position;
    
    CameraAnimationSet.AnimationClipIinfo aci = aniInfo.animClipSet[index];

    while (true)
    {
      // Waits in scaled time, so a faster Time.timeScale shortens the sequence. Example: clips of
      // 2, 1 and 3 seconds give three waits, cross-fades to the second and third clips, and an end
      // after six seconds at scale 1.
      yield return new WaitForSeconds(aci.clip.length);

      index++;

      if (aniInfo.animClipSet.Length == index)
      {
        play = false;
        Restore();
        SetTimeScale(1f);
        UpdateSpeed();
        yield break;
      }

      aci = aniInfo.animClipSet[index];

      string stateName = aci.clip.name;

      if (aci.target)
      {
        unitBase.transform.localPosition = offset;
      }
      else
      {
        unitBase.transform.localPosition = oldPos;
      }

      ani.CrossFade(stateName, 0f);
    }
  }
  public void SetTimeScale( float _scale ) {
    timeScale = _scale;
  }

  public float GetTimeScale() {
    return timeScale;
  }

  public void SetSpeedRate( float _speedRate ) {
    currSpeedRate = _speedRate;
  }

  public void UpdateSpeed()
  {
    // Example: a rate of 1.5 with the 3× skip scale gives 4.5. SetTimeScale and SetSpeedRate on
    // their own leave the clock unchanged until this runs.
    Time.timeScale = currSpeedRate * timeScale;
  }

  public void ChangeTimeScaleSpeed(bool enable)
  {
    if (IsPlay())
    {
      // 연출 진행 도중에는 확인할 필요가 없는 정보들을 빠르게 넘기기
      if (enable)
      {
        SetTimeScale(3f);

        UpdateSpeed();
      }
      else
      {
        SetTimeScale(1f);

        UpdateSpeed();
      }
    }
  }
}
