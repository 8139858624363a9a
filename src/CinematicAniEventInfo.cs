using System;
using HutongGames.PlayMaker;
using UnityEngine;

[Serializable]
public class CinematicAniEventInfo
{
    // 이벤트명
    public CinematicAnimationEvent animationEvent;
    /// <summary>
    /// effectName and bundleName are used as a pair, naming an effect and the asset bundle it lives
    /// in.
    /// </summary>
    public string effectName;
    public string bundleName;

    // Transform 의 조인트 위치를 가져와서 적용시킴
    public Transform link;

    public FsmEvent sendEvent;

    // 조인트 위치의 x,y,z 값에 더해지는 값
    public Vector3 offset = Vector3.zero;
}
