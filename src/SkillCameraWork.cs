/*
 * Describes one skill camera move: owners and link nodes for the look-at point, start and end,
 * camera-space offsets for each, and a duration in frames that RefreshFrameToTime turns into
 * playTime.
 */
using UnityEngine;

[System.Serializable]
public class SkillCameraWork
{
    public string name;
    [Tooltip("카메라가 바라볼 노드의 Owner")]
    public ClientGameDefine.SelectTarget lookAtTarget;
    [Tooltip("카메라가 바라볼 노드")]
    public ClientGameDefine.LinkNode lookAt;
    [Tooltip("카메라가 바라볼 노드의 Offset")]
    public Vector3 lookAtOffset;
    [Tooltip("타겟을 따라서 바라보는지 여부")]
    public bool isLinkLookAt;

    [Tooltip("카메라가 이동 출발 Owner")]
    public ClientGameDefine.SelectTarget moveFromTarget;
    [Tooltip("카메라가 이동 출발 노드")]
    public ClientGameDefine.LinkNode fromTo;
    [Tooltip("카메라가 이동 출발 노드의 Offset")]
    public Vector3 fromToOffset;

    [Tooltip("카메라가 이동 도착 노드의 Owner")]
    public ClientGameDefine.SelectTarget moveToTarget;
    [Tooltip("카메라가 이동 도착 노드")]
    public ClientGameDefine.LinkNode moveTo;
    [Tooltip("카메라가 이동 도착 노드의 Offset")]
    public Vector3 moveToOffset;

    [Tooltip("카메라 워크가 Play되는 프레임 수")]
    public float playFrameCount = 30f;
    [HideInInspector]
    public float playTime;

    public AnimationCurve aniCurve = AnimationCurve.Linear(0,0,1,1);

    /// <summary>
    /// Converts frames to seconds at 30 per second, with 0 replaced by 30; e.g. 60 frames gives 2
    /// s, and a negative count makes the player skip the work.
    /// </summary>
    public void RefreshFrameToTime()
    {
        if (playFrameCount == 0)
            playFrameCount = 30;

        playTime = playFrameCount / 30f;
    }
}
