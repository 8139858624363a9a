using UnityEngine;
using System.Collections;

// OnEnable에서 Renderer를 비활성화(렌더링 풀에 추가하면 한프레임 나중에 등장)
// enableTime초 후 렌더러 활성화
// disableTime초 후 렌더러 비활성화

public class Fx_AutoDisableTimeScale : MonoBehaviour
{
    Renderer[] renderers;

    public float enableTime = 1.0f;
    public float disableTime = 1.0f;

    /// <summary>
    /// Renderers are collected again on each enable so children added later are included.
    /// </summary>
    void OnEnable()
    {
        renderers = GetComponentsInChildren<Renderer>();

        foreach ( Renderer r in renderers)        
            r.enabled = false;

        // If either time is zero, the renderers stay hidden until something else enables them.
        if ( enableTime > 0f && disableTime > 0f)
            this.StartCoroutine( "DelayDisable" );
    }

    IEnumerator DelayDisable()
    {
        yield return new WaitForSeconds(enableTime);

        foreach (Renderer r in renderers)
            r.enabled = true;

        yield return new WaitForSeconds(disableTime);

        foreach (Renderer r in renderers)
            r.enabled = false;
    }
}
