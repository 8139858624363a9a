/*
 * Drives the main camera through one skill camera work at a time. Play finds the actor or the
 * first target for the start, end and look-at nodes. It moves the camera to the start node and
 * stores positions, curve and duration in fields that LateUpdate reads each frame. An ordinary
 * work moves along the curve and aims at the look-at node. When the work is the skill's last and
 * ends on the camera-origin node, LateUpdate instead restores the saved camera pose and blends the
 * projection back. Works must come from the same skill's cameraWork array, because the last-work
 * and continuation checks find them there by reference.
 */
using UnityEngine;
using System.Linq;

public class SkillCameraPlayer : MonoBehaviour
{
    private AnimationCurve aniCurve;
    private float currTime;
    private bool isPlay;
    private Vector3 from;
    private Vector3 to;
    private Transform target;
    private Vector3 targetPos;
    private Vector3 lookAtOffset;
    private GameObject originCamera;
    private bool isLinkLookAt;

    private bool isLastCameraWork = false;
    private bool isRestoreCameraWork = false;
    private float playTime;

    private bool isCameraWorkContinued = false;

    public bool IsPlaying()
    {
        return isPlay;
    }

    /// <summary>
    /// 마지막 카메라 워크까지 플레이 되었는지 여부
    /// </summary>
    public bool IsAllCameraWorkEnd()
    {
        // Returns the play flag only while the current work is the skill's last; for any earlier
        // work the result is false whatever the play state.
        if (isLastCameraWork == false)
            return false;

        return isPlay;
    }

    /// <summary>
    /// Sets isCameraWorkContinued when the new work starts where the previous array entry ended, or
    /// when the new work has no start node and so begins from the camera's current place. It
    /// returns false for a null work, the first entry, a work not in the array, or an owner that
    /// cannot be found.
    /// </summary>
    void CheckCameraWorkContinued(SkillCameraWork _scw, SkillBase _skillBase)
    {
        isCameraWorkContinued = false;

        if (_scw == null)
            return;

        SkillCameraWork prevScw = null;
        Vector3 prevPos = Vector3.zero, currPos = Vector3.zero;
        // The loop does not break, so if one work object appears twice, the later occurrence
        // decides which entry counts as previous.
        for (int i = 0; i < _skillBase.cameraWork.Length; i++)
        {
            if (_scw == _skillBase.cameraWork[i])
            {
                if (i == 0)
                    return;

                prevScw = _skillBase.cameraWork[i - 1];
            }
        }

        if (prevScw == null)
            return;
        
        GameObject go = null;
        UnitBase ub = null;
        if (prevScw.moveToTarget == ClientGameDefine.SelectTarget.Actor)
        {
            go = _skillBase.transform.parent.gameObject;
            ub = go.GetComponent<UnitBase>();
        }
        else if (prevScw.moveToTarget == ClientGameDefine.SelectTarget.Target)
            ub = _skillBase.GetTargets().FirstOrDefault();

        if (ub == null)
            return;

        ClientGameDefine.LinkNode lastNode = prevScw.moveTo;
        if (prevScw.moveTo == ClientGameDefine.LinkNode.None)
            lastNode = ClientGameDefine.LinkNode.Link_Bottom;

        Transform prevTr = ub.GetLinkNode(lastNode);
        if (prevTr == null && prevScw.moveTo != ClientGameDefine.LinkNode.Link_CameraOrigin)
            prevTr = ub.GetLinkNode(ClientGameDefine.LinkNode.Link_Bottom);

        prevPos = prevTr.position;


        GameObject fromGo = null;
        UnitBase fromUb = null;
        if (_scw.moveFromTarget == ClientGameDefine.SelectTarget.Actor)
        {
            fromGo = _skillBase.transform.parent.gameObject;
            fromUb = fromGo.GetComponent<UnitBase>();
        }
        else if( _scw.moveFromTarget == ClientGameDefine.SelectTarget.Target)
            fromUb = _skillBase.GetTargets().FirstOrDefault();

        if (fromUb == null)
            return;

        Transform fromTr = fromUb.GetLinkNode(_scw.fromTo);
        if (_scw.fromTo != ClientGameDefine.LinkNode.None && fromTr == null)
            fromTr = fromUb.GetLinkNode(ClientGameDefine.LinkNode.Link_Bottom);

        if (_scw.fromTo != ClientGameDefine.LinkNode.None)
            currPos = fromTr.position;
        else
            isCameraWorkContinued = true;

        // Unity's Vector3 == treats positions closer than about 1e-5 as equal, so only a matching
        // end and start point count as continuous.
        if (prevPos == currPos)
            isCameraWorkContinued = true;
    }

    /// <summary>
    /// Marks the work as last by comparing references with the final array element; the array must
    /// not be empty.
    /// </summary>
    void CheckIsLastCameraWork(SkillCameraWork scw, SkillBase _skillBase)
    {
        isLastCameraWork = false;

        int count = _skillBase.cameraWork.Length;
        if (scw == _skillBase.cameraWork[count - 1])
            isLastCameraWork = true;
    }

    /// <summary>
    /// Returns without changing any state when an argument is null, the duration is not positive,
    /// or any of the three owners cannot be resolved; _index is not read.
    /// </summary>
    public void Play(SkillCameraWork scw, SkillBase skillBase, int _index)
    {
        if (scw == null || skillBase == null)
            return;

        // Converts frames to seconds at 30 per second, e.g. 45 frames gives 1.5 s.
        scw.RefreshFrameToTime();
        
        if (scw.playTime <= 0.0f)
            return;
        
        GameObject fromGo = null;
        UnitBase fromUb = null;
        if (scw.moveFromTarget == ClientGameDefine.SelectTarget.Actor)
        {
            fromGo = skillBase.transform.parent.gameObject;
            fromUb = fromGo.GetComponent<UnitBase>();
        }
        else if (scw.moveFromTarget == ClientGameDefine.SelectTarget.Target)
            fromUb = skillBase.GetTargets().FirstOrDefault();

        GameObject toGo = null;
        UnitBase toUb = null;
        if (scw.moveToTarget == ClientGameDefine.SelectTarget.Actor)
        {
            toGo = skillBase.transform.parent.gameObject;
            toUb = toGo.GetComponent<UnitBase>();
        }
        else if (scw.moveToTarget == ClientGameDefine.SelectTarget.Target)
            toUb = skillBase.GetTargets().FirstOrDefault();

        GameObject targetGo = null;
        UnitBase targetUb = null;
        if (scw.lookAtTarget == ClientGameDefine.SelectTarget.Actor)
        {
            targetGo = skillBase.transform.parent.gameObject;
            targetUb = targetGo.GetComponent<UnitBase>();
        }
        else if (scw.lookAtTarget == ClientGameDefine.SelectTarget.Target)
            targetUb = skillBase.GetTargets().FirstOrDefault();

        // A SelectTarget other than Actor or Target leaves its owner null, so such works are
        // skipped.
        if (fromUb == null || toUb == null || targetUb == null)
            return;

        // 최종 카메라 복귀 여부 처리
        isRestoreCameraWork = false;

        targetPos = Vector3.zero;

        CheckIsLastCameraWork(scw, skillBase);

        CheckCameraWorkContinued(scw, skillBase);

        // 카메라워크 의 link 후보인 Node 설정
        if (scw.lookAt == ClientGameDefine.LinkNode.None)
            scw.lookAt = ClientGameDefine.LinkNode.Link_Bottom;

        // These replacements write back into the shared SkillCameraWork, so after its first Play
        // its lookAt and moveTo no longer hold None.
        if (scw.moveTo == ClientGameDefine.LinkNode.None)
            scw.moveTo = ClientGameDefine.LinkNode.Link_Bottom;

        Transform targetTr = targetUb.GetLinkNode(scw.lookAt); 
        // A missing node falls back to Link_Bottom, except Link_CameraOrigin, which may stay null
        // because it selects the restore path rather than a position.
        if (targetTr == null && scw.lookAt != ClientGameDefine.LinkNode.Link_CameraOrigin)
            targetTr = targetUb.GetLinkNode(ClientGameDefine.LinkNode.Link_Bottom);

        Transform fromTr = fromUb.GetLinkNode(scw.fromTo);
		if (scw.fromTo != ClientGameDefine.LinkNode.None && fromTr == null)
            fromTr = fromUb.GetLinkNode(ClientGameDefine.LinkNode.Link_Bottom);

        Transform toTr = toUb.GetLinkNode(scw.moveTo);
        if (toTr == null && scw.moveTo != ClientGameDefine.LinkNode.Link_CameraOrigin)
            toTr = toUb.GetLinkNode(ClientGameDefine.LinkNode.Link_Bottom);


        // from position
        if (scw.fromTo == ClientGameDefine.LinkNode.None)
        {
            // With a start node the camera first snaps to it, so the offsets below use the
            // camera's orientation at that moment.
            from = Camera.main.gameObject.transform.position;
        }
        else
        {
            Camera.main.gameObject.transform.position = fromTr.gameObject.transform.position;
            from = Camera.main.gameObject.transform.position;
        }

        // Ending on the camera-origin node leaves to unchanged and flags the restore, which
        // LateUpdate follows only when this is also the last work.
        if (scw.moveTo == ClientGameDefine.LinkNode.Link_CameraOrigin)
            isRestoreCameraWork = true;
        else
            to = toTr.gameObject.transform.position;

        // from position offset
        from += Camera.main.transform.right * scw.fromToOffset.x;
		// Offsets are in camera space, e.g. (0, 2, -5) lifts the point 2 units and moves it 5
		// units against the camera's facing.
		from += Camera.main.transform.up * scw.fromToOffset.y;
		from += Camera.main.transform.forward * scw.fromToOffset.z;

        // to position offset
        to += Camera.main.transform.right * scw.moveToOffset.x;
        to += Camera.main.transform.up * scw.moveToOffset.y;
        to += Camera.main.transform.forward * scw.moveToOffset.z;

        // look at target
        target = targetTr;

        // look at offset
        lookAtOffset = scw.lookAtOffset;

		// targetPos starts at the look-at node position and adds the offset; the restore
		// step aims at it when not linked.
		if (targetTr != null)
			targetPos = targetTr.position;
		targetPos += Camera.main.transform.right * lookAtOffset.x;
		targetPos += Camera.main.transform.up * lookAtOffset.y;
		targetPos += Camera.main.transform.forward * lookAtOffset.z;

		isLinkLookAt = scw.isLinkLookAt;
        playTime = scw.playTime;
        currTime = 0f;


		aniCurve = scw.aniCurve;

        // 카메라 워크 시에 따른 퍼스펙티브 설정
		CameraControler.EnableCameraPerspectiveEditor (false);

        // 이전 카메라 워크 강제 종료
        if (isPlay)
            LateUpdate();

        // 재생 시작
        isPlay = true;
    }

	/// <summary>
	/// The restore path clears isPlay itself and does not call this.
	/// </summary>
	public void Stop()
	{
        isPlay = false;
        
        Destroy(originCamera);
    }


    void LateUpdate()
    {
        if (isPlay == false)
            return;

        // 마지막 카메라 워크 루틴 처리
        if (isLastCameraWork && isRestoreCameraWork)
        {
            UpdateCameraRestore();
        }
        else
        {
            UpdateCameraWork();
        }
    }

    /// <summary>
    /// Places the camera at from + (to - from) * curve(currTime / playTime). Example: from (0,0,0),
    /// to (10,0,0), playTime 1 s, 0.5 s elapsed and a linear curve give (5,0,0). On the frame time
    /// runs out, Stop is called, but t stays 1 and the final pose is still applied.
    /// </summary>
    void UpdateCameraWork()
    {
        currTime += Time.deltaTime;

        float delta = 1.0f;
        float aniCurveVal = 0.0f;
        if (currTime < playTime)
        {
            delta = currTime / playTime;
        }
        else
        {
            Stop();
        }

		aniCurveVal = aniCurve.Evaluate (delta);

		// When to equals from, Normalize yields zero and the camera stays at from.
		Vector3 line = to - from;
		float dist = line.magnitude;
		line.Normalize ();

		Camera.main.transform.localPosition = from + (line * dist * aniCurveVal);

		// Both branches re-read target.position each frame; the linked one adds the offset along
		// the camera's current axes, the other adds it as a world vector.
		if (isLinkLookAt) 
        {
			Vector3 look = target.position;
            
			look += Camera.main.transform.right * lookAtOffset.x;
			look += Camera.main.transform.up * lookAtOffset.y;
			look += Camera.main.transform.forward * lookAtOffset.z;

			Camera.main.transform.LookAt (look);
        }
		else 
        {			
			Vector3 origin = Camera.main.transform.localPosition;
			Vector3 toward = lookAtOffset + target.position;
			toward -= origin;
            
			Camera.main.transform.localRotation = Quaternion.LookRotation (toward, Vector3.up);
        }
    }


    /// <summary>
    /// Forces orthographic mode, holds the camera at CameraControler's saved position, and blends
    /// each of the 16 projection entries from prevProjectionFrom to prevProjection by the curve
    /// value. When time runs out it refreshes double-speed mode and clears isPlay directly.
    /// </summary>
    void UpdateCameraRestore()
    {
        Camera.main.orthographic = true;
        currTime += Time.deltaTime;

        float delta = 1.0f;
        float aniCurveVal = 0.0f;
        if (currTime < playTime)
        {
            delta = currTime / playTime;
        }
        else
        {
            BattleController.UpdateDoubleSpeedMode();
            isPlay = false;
        }

        aniCurveVal = aniCurve.Evaluate(delta);

        Camera.main.transform.position = CameraControler.prevPos;

        // A continued work keeps the saved rotation; otherwise the camera aims at the live target
        // node or, if not linked, at targetPos from Play.
        if (isCameraWorkContinued)
            Camera.main.transform.rotation = CameraControler.prevRotation;
        else
        {
            Camera.main.transform.LookAt(isLinkLookAt ? target.position : targetPos);
        }

		Matrix4x4 m = new Matrix4x4 ();

        for (int i = 0; i < 16; i++)
			m [i] = Mathf.Lerp (CameraControler.prevProjectionFrom [i], CameraControler.prevProjection [i], aniCurveVal);

		Camera.main.projectionMatrix = m;
    }
}
