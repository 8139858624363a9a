/*
 * Plays cutscene face effects (fade, slide, bounce, swap, flicker, shake, zoom, emoticon) on the
 * face icons in the slots, and on the background and main camera. Each effect method takes the
 * slot's first child as the icon and stores the calling PlayMaker action. It then configures an
 * NGUI tween or an iTween on that icon. When the matching finish callback arrives,
 * FsmStateActionFinish calls Finish on the stored action so the FSM state can advance. The fields
 * fsmStateAction, slotIndex, destSlotIndex and slideIn hold a single pending effect, so starting
 * another effect before the first completes overwrites them. When a method returns early because
 * the icon or tween is missing, it neither stores the action nor finishes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CinematicUICutscene : MonoBehaviour
{
    /// <summary>
    /// Index order is 0 left, 1 center, 2 right. Each slot is expected to hold its icon as child 0.
    /// </summary>
    public Transform[] faceSlot;    // 세계관 대사 Face Slot 들 (0: 좌측 / 1: 중앙 / 2: 우측)
    public CinematicCutsceneFaceIcon[] face;

    public UILabel nameLabel;	// 대사자 이름 텍스트
    public UILabel dialogLabel;	// 대사 내용을 출력하는 텍스트

    public UITexture background;                // 배경 이미지
    public UITexture flickeringBackground;      // 깜빡이기 배경 이미지

    public AnimationCurve fadeCurve;
    /// <summary>
    /// With these default keys the tween factor starts at 1, dips to 0.5 at the midpoint and
    /// returns to 1. A tween using this curve therefore begins and ends at its `to` value and
    /// reaches halfway toward `from` at mid-time.
    /// </summary>
    public AnimationCurve downUpCurve = new AnimationCurve(new Keyframe(0.0f, 1.0f), new Keyframe(0.5f, 0.5f), new Keyframe(1.0f, 1.0f));
    public AnimationCurve slideCurve;
    public AnimationCurve flickeringCurve;

    /// <summary>
    /// The source slot of the current slide, bounce or move. OnTweenPositionFinish and
    /// OnMoveFaceEnd read it to decide where to reparent icons.
    /// </summary>
    private int slotIndex;
    private int destSlotIndex;

    private HutongGames.PlayMaker.FsmStateAction fsmStateAction;
    /// <summary>
    /// False means the finished position tween was a slide-out, so the face is hidden once it
    /// arrives off screen.
    /// </summary>
    private bool slideIn;

    public void SetFaceIcon(int _slotIndex, int _uniqueID, FaceType _faceType, ClientGameDefine.UnitType _unitType, FacePosition _facePosition)
    {
        // A slot with no child has no icon to set, so the call is silently ignored.
        if (_slotIndex >= faceSlot.Length || faceSlot[_slotIndex].GetChildCount() == 0)
        {
            return;
        }

        // The true argument includes inactive children, so a hidden face can be set up before it
        // is shown.
        CinematicCutsceneFaceIcon face = faceSlot[_slotIndex].GetComponentInChildren<CinematicCutsceneFaceIcon>(true);
        if (face != null)
        {
            face.Set(_uniqueID, _faceType, _unitType, _facePosition);
        }
    }

    public Transform GetFaceIcon(int _slotIndex)
    {
        // Shared guard for every effect method: an index at or past the slot count, or an empty
        // slot, yields null and the effect is skipped.
        if (_slotIndex >= faceSlot.Length || faceSlot[_slotIndex].GetChildCount() == 0)
        {
            return null;
        }

        return faceSlot[_slotIndex].GetChild(0);
    }

    /// <summary>
    /// Lights up only the face whose ID and unit type both match, and dims the others. Faces with
    /// UniqueID 0 are always kept lit, whether or not they match.
    /// </summary>
    public void SetSpeacker(ClientGameDefine.UnitType _type, int _uniqueID)
    {
        for (int i = 0; i < face.Length; ++i)
        {
            if (face[i].UniqueID == _uniqueID && face[i].UnitType == _type)
            {
                face[i].SetDisable(false);
            }
            else
            {
                if (face[i].UniqueID == 0) // 나레이션의 경우만 예외처리
                    face[i].SetDisable(false);
                else
                    face[i].SetDisable(true);
            }
        }
    }

    // 페이드 인/아웃
    /// <param name='_fsmStateAction'>FsmStateAction</param>
    /// <param name='_slotIndex'>슬롯 번호</param>
    /// <param name='_fadeIn'>인: true, 아웃: false</param>
    /// <param name='_playTime'>시간</param>
    public void FadeFace(HutongGames.PlayMaker.FsmStateAction _fsmStateAction, int _slotIndex, bool _fadeIn, float _playTime)
    {
        // Unlike the slide methods, this one does not reparent the icon, because only alpha
        // changes.
        Transform _faceIcon = GetFaceIcon(_slotIndex);
        if (_faceIcon == null)
        {
            return;
        }

        TweenAlpha tweenAlpha = _faceIcon.GetComponent<TweenAlpha>();
        if (tweenAlpha == null)
        {
            return;
        }

        fsmStateAction = _fsmStateAction;

        // A fade-in runs alpha 0 to 1 and a fade-out runs 1 to 0, both shaped by fadeCurve.
        if (_fadeIn)
        {
            tweenAlpha.from = 0f;
            tweenAlpha.to = 1f;
        }
        else
        {
            tweenAlpha.from = 1f;
            tweenAlpha.to = 0f;
        }
        tweenAlpha.animationCurve = fadeCurve;

        tweenAlpha.duration = _playTime;
        // ResetToBeginning before PlayForward restarts a reused tween from `from`; otherwise a
        // tween that already finished would not replay.
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
    }

    /// <summary>
    /// Calling this releases the FSM action stored by FadeFace.
    /// </summary>
    public void OnTweenAlphaFinish(GameObject _face)
    {
        FsmStateActionFinish();
    }

    // 슬라이드 인/아웃
    /// <param name='_fsmStateAction'>FsmStateAction</param>
    /// <param name='_direction'>슬라이드 방향</param>
    /// <param name='_slotIndex'>슬롯 번호</param>
    /// <param name='_slideIn'>인: true, 아웃: false</param>
    /// <param name='_playTime'>시간</param>
    public void SlideFace(HutongGames.PlayMaker.FsmStateAction _fsmStateAction, ClientGameDefine.SlideDirection _direction, int _slotIndex, bool _slideIn, float _playTime)
    {
        Transform faceIcon = GetFaceIcon(_slotIndex);
        if (faceIcon == null)
        {
            return;
        }

        TweenPosition tweenPosition = faceIcon.GetComponent<TweenPosition>();
        if (tweenPosition == null)
        {
            return;
        }

        fsmStateAction = _fsmStateAction;
        slotIndex = _slotIndex;
        slideIn = _slideIn;

        // Moves the icon up to the slot's parent so from/to are in the parent's space, where slot
        // positions and the ±800 offscreen points are expressed. OnTweenPositionFinish puts it
        // back under the slot.
        faceIcon.parent = faceSlot[_slotIndex].transform.parent;

        // Each direction keeps the slot's other coordinate and places the offscreen point 800
        // units along the axis; z is always 0. Example: LeftToRight slide-in with the slot at
        // (200, 50, 0) goes from (-800, 50, 0) to (200, 50, 0), and slide-out goes from (200, 50,
        // 0) to (800, 50, 0).
        if (_direction == ClientGameDefine.SlideDirection.LeftToRight)
        {
            if (_slideIn)
            {
                tweenPosition.from = new Vector3(-800f, faceSlot[_slotIndex].localPosition.y, 0f);
                tweenPosition.to = faceSlot[_slotIndex].localPosition;
            }
            else
            {
                tweenPosition.from = faceSlot[_slotIndex].localPosition;
                tweenPosition.to = new Vector3(800f, faceSlot[_slotIndex].localPosition.y, 0f);
            }
        }
        else if (_direction == ClientGameDefine.SlideDirection.RightToLeft)
        {
            if (_slideIn)
            {
                tweenPosition.from = new Vector3(800f, faceSlot[_slotIndex].localPosition.y, 0f);
                tweenPosition.to = faceSlot[_slotIndex].localPosition;
            }
            else
            {
                tweenPosition.from = faceSlot[_slotIndex].localPosition;
                tweenPosition.to = new Vector3(-800f, faceSlot[_slotIndex].localPosition.y, 0f);
            }
        }
        else if (_direction == ClientGameDefine.SlideDirection.BottomToTop)
        {
            if (_slideIn)
            {
                tweenPosition.from = new Vector3(faceSlot[_slotIndex].localPosition.x, -800f, 0f);
                tweenPosition.to = faceSlot[_slotIndex].localPosition;
            }
            else
            {
                tweenPosition.from = faceSlot[_slotIndex].localPosition;
                tweenPosition.to = new Vector3(faceSlot[_slotIndex].localPosition.x, 800f, 0f);
            }
        }
        else if (_direction == ClientGameDefine.SlideDirection.TopToBottom)
        {
            if (_slideIn)
            {
                tweenPosition.from = new Vector3(faceSlot[_slotIndex].localPosition.x, 800f, 0f);
                tweenPosition.to = faceSlot[_slotIndex].localPosition;
            }
            else
            {
                tweenPosition.from = faceSlot[_slotIndex].localPosition;
                tweenPosition.to = new Vector3(faceSlot[_slotIndex].localPosition.x, -800f, 0f);
            }
        }

        tweenPosition.animationCurve = slideCurve;

        tweenPosition.duration = _playTime;
        tweenPosition.ResetToBeginning();
        // slideIn stays set after this call; DownUpFace sets it to true, so a later bounce does not
        // hide the face.
        tweenPosition.PlayForward();
    }

    // 굴리기, 튀기기
    /// <param name='_fsmStateAction'>FsmStateAction</param>
    /// <param name='_slotIndex'>슬롯 번호</param>
    /// <param name='_downUp'>굴림: true, 튀김: false</param>
    /// <param name='_playTime'>시간</param>
    public void DownUpFace(HutongGames.PlayMaker.FsmStateAction _fsmStateAction, int _slotIndex, bool _downUp, float _playTime)
    {
        Transform faceIcon = GetFaceIcon(_slotIndex);
        if (faceIcon == null)
        {
            return;
        }

        TweenPosition tweenPosition = faceIcon.GetComponent<TweenPosition>();
        if (tweenPosition == null)
        {
            return;
        }

        fsmStateAction = _fsmStateAction;
        slotIndex = _slotIndex;
        // Forced to true so OnTweenPositionFinish keeps the face visible after the bounce.
        slideIn = true;

        // The icon is not reparented, so these points are relative to its slot. With the default
        // downUpCurve, a true flag dips the face to (0, -40, 0) at mid-time, and false raises it
        // to (0, 40, 0), before it returns to zero.
        if (_downUp)
        {
            tweenPosition.from = new Vector3(0f, -80f, 0f);
        }
        else
        {
            tweenPosition.from = new Vector3(0f, 80f, 0f);
        }
        tweenPosition.to = Vector3.zero;

        tweenPosition.animationCurve = downUpCurve;

        tweenPosition.duration = _playTime;
        tweenPosition.ResetToBeginning();
        tweenPosition.PlayForward();
    }

    /// <summary>
    /// Runs after both slides and bounces. It reparents the face to the slot stored by the last
    /// SlideFace or DownUpFace call and re-zeroes its position.
    /// </summary>
    public void OnTweenPositionFinish(GameObject _face)
    {
        _face.transform.parent = faceSlot[slotIndex];
        _face.transform.localPosition = Vector3.zero;

        if (slideIn == false)
        {
            CinematicCutsceneFaceIcon faceIcon = _face.GetComponentInChildren<CinematicCutsceneFaceIcon>();
            if (faceIcon != null)
                faceIcon.Hide();
        }

        FsmStateActionFinish();
    }

    /// <param name='_fsmStateAction'>FsmStateAction</param>
    /// <param name='_slotIndex'>슬롯 번호</param>
    /// <param name='_destSlotIndex'>도착 슬롯 번호</param>
    /// <param name='_playTime'>시간</param>
    public void MoveFace(HutongGames.PlayMaker.FsmStateAction _fsmStateAction, int _slotIndex, int _destSlotIndex, float _playTime)
    {
        // Swaps the icons of two slots, so both slots must be occupied; if either is empty,
        // nothing moves and the FSM action is not stored.
        Transform faceIcon = GetFaceIcon(_slotIndex);
        if (faceIcon == null)
        {
            return;
        }

        Transform destFaceIcon = GetFaceIcon(_destSlotIndex);
        if (destFaceIcon == null)
        {
            return;
        }

        fsmStateAction = _fsmStateAction;
        slotIndex = _slotIndex;
        destSlotIndex = _destSlotIndex;

        // Both icons leave their slots during the move so the slot positions, which share a
        // parent, can be used directly as iTween local targets.
        faceIcon.parent = faceSlot[_slotIndex].transform.parent;
        destFaceIcon.parent = faceSlot[_destSlotIndex].transform.parent;

        Vector3 pos = faceSlot[_slotIndex].localPosition;
        Vector3 destPos = faceSlot[_destSlotIndex].localPosition;

        Hashtable speedHash = new Hashtable();
        speedHash.Add("position", destPos);
        speedHash.Add("time", _playTime);
        speedHash.Add("islocal", true);

        // The moving icon goes to the destination slot's position and the destination icon goes to
        // the source's position, both over the same _playTime.
        iTween.MoveTo(faceIcon.gameObject, speedHash);

        Hashtable destSpeedHash = new Hashtable();
        destSpeedHash.Add("position", pos);
        destSpeedHash.Add("time", _playTime);
        destSpeedHash.Add("islocal", true);

        // Order matters: element 0 is the icon from _slotIndex and element 1 is the icon from
        // _destSlotIndex. OnMoveFaceEnd relies on this order to swap them.
        List<Transform> faceIconList = new List<Transform>();
        faceIconList.Add(faceIcon);
        faceIconList.Add(destFaceIcon);

        // Only the second tween reports completion, so the swap and Finish happen once. The
        // callback is found by its method name, so renaming OnMoveFaceEnd breaks it.
        destSpeedHash.Add("oncomplete", "OnMoveFaceEnd");
        destSpeedHash.Add("oncompletetarget", gameObject);
        destSpeedHash.Add("oncompleteparams", faceIconList);

        iTween.MoveTo(destFaceIcon.gameObject, destSpeedHash);
    }

    // 이동 끝
    void OnMoveFaceEnd(List<Transform> _faceIconList)
    {
        // The FSM is released after the icons are reparented, so the next action finds them in
        // their slots.
        if (_faceIconList.Count < 2)
        {
            // With fewer than two icons nothing can be swapped, but the action is still released
            // so the FSM does not stall.
            FsmStateActionFinish();
            return;
        }

        // Example: moving slot 0 to slot 2 leaves the first icon under slot 2 and the second under
        // slot 0, each at local zero.
        _faceIconList[0].transform.parent = faceSlot[destSlotIndex];
        _faceIconList[0].transform.localPosition = Vector3.zero;

        _faceIconList[1].transform.parent = faceSlot[slotIndex];
        _faceIconList[1].transform.localPosition = Vector3.zero;

        FsmStateActionFinish();
    }

    /// <summary>
    /// Completion for ExpansionFace's TweenScale.
    /// </summary>
    public void OnTweenScaleFinish(GameObject _face)
    {
        FsmStateActionFinish();
    }

    // 플리커링
    /// <param name='_fsmStateAction'>FsmStateAction</param>
    /// <param name='_slotIndex'>슬롯 번호</param>
    /// <param name='_flickeringColor'>색상</param>
    /// <param name='_playTime'>시간</param>
    public void FlickeringFace(HutongGames.PlayMaker.FsmStateAction _fsmStateAction, int _slotIndex, Color _flickeringColor, float _playTime)
    {
        Transform faceIcon = GetFaceIcon(_slotIndex);
        if (faceIcon == null)
        {
            return;
        }

        // Searches the icon's children, not just its root, so the TweenColor may sit on a child
        // sprite.
        TweenColor tweeColor = faceIcon.GetComponentInChildren<TweenColor>();
        if (tweeColor == null)
        {
            return;
        }

        fsmStateAction = _fsmStateAction;

        // The color runs from white to the given color as shaped by flickeringCurve, so the
        // curve's keys decide whether it flashes back to white.
        tweeColor.from = Color.white;
        tweeColor.to = _flickeringColor;
        tweeColor.animationCurve = flickeringCurve;

        tweeColor.duration = _playTime;
        tweeColor.ResetToBeginning();
        tweeColor.PlayForward();
    }

    // 플리커링 끝
    public void OnTweenColorFinish(GameObject _face)
    {
        FsmStateActionFinish();
    }

    // 흔들림 효과
    /// <param name='_fsmStateAction'>FsmStateAction</param>
    /// <param name='_slotIndex'>슬롯 번호</param>
    /// <param name='_amount'>포지션(상하좌우대각선)</param>
    /// <param name='_playTime'>시간</param>
    public void ShakeFace(HutongGames.PlayMaker.FsmStateAction _fsmStateAction, int _slotIndex, float _amount, float _playTime)
    {
        Transform faceIcon = GetFaceIcon(_slotIndex);
        if (faceIcon == null)
        {
            return;
        }

        fsmStateAction = _fsmStateAction;

        Hashtable ht = new Hashtable();
        // iTween shakes rotation about z by up to _amount. FsmStateActionFinish is named as a
        // string for oncomplete, so renaming that method breaks completion of this effect and of
        // ShakeScreen.
        ht.Add("z", _amount);
        ht.Add("time", _playTime);
        ht.Add("oncomplete", "FsmStateActionFinish");
        ht.Add("oncompletetarget", gameObject);

        iTween.ShakeRotation(faceIcon.gameObject, ht);
    }

    // 확대 축소
    /// <param name='_fsmStateAction'>FsmStateAction</param>
    /// <param name='_slotIndex'>슬롯 번호</param>
    /// <param name='_playTime'>시간</param>
    public void ExpansionFace(HutongGames.PlayMaker.FsmStateAction _fsmStateAction, int _slotIndex, float _playTime)
    {
        Transform faceIcon = GetFaceIcon(_slotIndex);
        if (faceIcon == null)
        {
            return;
        }

        TweenScale tweenScale = faceIcon.GetComponent<TweenScale>();
        if (tweenScale == null)
        {
            return;
        }

        fsmStateAction = _fsmStateAction;

        // With the default downUpCurve, x and y start at 1, swell to 1.25 at mid-time and settle
        // at 1; z is lerped from 0 to 1 along the same curve.
        tweenScale.from = new Vector3(1.5f, 1.5f, 0f);
        tweenScale.to = Vector3.one;
        tweenScale.duration = _playTime;
        tweenScale.animationCurve = downUpCurve;

        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
    }

    // 감정표현
    /// <param name='_fsmStateAction'>FsmStateAction</param>
    /// <param name='_slotIndex'>슬롯 번호</param>
    /// <param name='_type'>종류</param>
    /// <param name='_playTime'>시간</param>
    public void DisplayEmoticon(HutongGames.PlayMaker.FsmStateAction _fsmStateAction, int _slotIndex, ClientGameDefine.Emoticon _type, float _playTime)
    {
        Transform faceIcon = GetFaceIcon(_slotIndex);
        if (faceIcon == null)
        {
            return;
        }

        fsmStateAction = _fsmStateAction;

        // GetComponent on the icon root, unlike SetFaceIcon's child search. This method does not
        // finish the action itself; the icon receives this component and can call back when the
        // emoticon ends.
        CinematicCutsceneFaceIcon faceIconEffect = faceIcon.GetComponent<CinematicCutsceneFaceIcon>();
        if (faceIconEffect != null)
        {
            faceIconEffect.DisplayEmoticon(this, _type, _playTime);
        }
    }

    /// <summary>
    /// Completion point for every effect; it does nothing when no action has been stored.
    /// </summary>
    public void FsmStateActionFinish()
    {
        if (fsmStateAction != null)
        {
            fsmStateAction.Finish();
        }
    }

    // 화면 흔들림
    /// <param name='_fsmStateAction'>FsmStateAction</param>
    /// <param name='_amount'>포지션(상하좌우대각선)</param>
    /// <param name='_playTime'>시간</param>
    public void ShakeScreen(HutongGames.PlayMaker.FsmStateAction _fsmStateAction, float _amount, float _playTime)
    {
        // Needs no face slot; it shakes the main camera in x and y by _amount and finishes through
        // iTween's oncomplete.
        fsmStateAction = _fsmStateAction;

        Hashtable ht = new Hashtable();
        ht.Add("x", _amount);
        ht.Add("y", _amount);
        ht.Add("time", _playTime);
        ht.Add("oncomplete", "FsmStateActionFinish");
        ht.Add("oncompletetarget", gameObject);

        iTween.ShakePosition(Camera.main.gameObject, ht);
    }

    // 화면 플리커링
    /// <param name='_fsmStateAction'>FsmStateAction</param>
    /// <param name='_flickeringColor'>색상</param>
    /// <param name='_playTime'>시간</param>
    public void FlickeringScreen(HutongGames.PlayMaker.FsmStateAction _fsmStateAction, Color _flickeringColor, float _playTime)
    {
        fsmStateAction = _fsmStateAction;

        // If the flicker background has no TweenColor, the method returns before swapping
        // backgrounds, so the normal background stays visible.
        TweenColor tweeColor = flickeringBackground.GetComponentInChildren<TweenColor>();
        if (tweeColor == null)
        {
            return;
        }

        fsmStateAction = _fsmStateAction;

        tweeColor.from = Color.white;
        tweeColor.to = _flickeringColor;
        tweeColor.animationCurve = flickeringCurve;

        tweeColor.duration = _playTime;
        tweeColor.ResetToBeginning();
        tweeColor.PlayForward();

        // The normal background is hidden while the flicker copy plays, and
        // OnFlickeringScreenFinish swaps them back.
        background.gameObject.SetActive(false);
        flickeringBackground.gameObject.SetActive(true);
    }

    // 플리커링 끝
    public void OnFlickeringScreenFinish(GameObject _face)
    {
        // Restores the normal background before releasing the FSM action.
        background.gameObject.SetActive(true);
        flickeringBackground.gameObject.SetActive(false);

        FsmStateActionFinish();
    }
}
