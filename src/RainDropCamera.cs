/*
 * Helper camera driven by RainDrop. Just before each render, OnPreCull copies the parent camera,
 * culls only the TransparentFX layer and sends colour into a fresh temporary ARGB32 buffer sized
 * like screenBuffer, while using screenBuffer's depth. RainDrop reads _refrBuffer after Render and
 * releases it. screenBuffer must be assigned before each render and is cleared at the end of
 * OnPreCull, so one assignment serves one render. OnDisable and OnDestroy release any leftover
 * temporary textures.
 */
using UnityEngine;

public class RainDropCamera : MonoBehaviour
{
    public RenderTexture _refrBuffer;
    [HideInInspector]
    public RenderTexture screenBuffer;
    [HideInInspector]
    public RenderTexture frameBuffer;
    Camera cam;
    [HideInInspector]
    public Camera parentCamera;
    CameraPerspectiveEditor cpeParent = null;
    CameraPerspectiveEditor cpe = null;
    /// <summary>
    /// Makes the CameraPerspectiveEditor settings copy only once, the first time the parent's
    /// editor is enabled.
    /// </summary>
    bool copyCpe = false;
    int cullMask;
    Color backgroundColor;

    void Awake()
    {
        cam = GetComponent<Camera>();
        cullMask = 1 << LayerMask.NameToLayer("TransparentFX");
        // Transparent black, so pixels with no drop add nothing when blended.
        backgroundColor = new Color(0f, 0f, 0f, 0f);
    }

    void Start()
    {
        //copy refraction camera component from original camera object
        cpeParent = parentCamera.GetComponent<CameraPerspectiveEditor>();
        if (cpeParent != null)
        {
            cpe = gameObject.AddComponent<CameraPerspectiveEditor>();
        }
    }

    void OnDisable()
    {
        if (_refrBuffer != null)
        {
            RenderTexture.ReleaseTemporary(_refrBuffer);
            _refrBuffer = null;
        }
        if (frameBuffer != null)
        {
            RenderTexture.ReleaseTemporary(frameBuffer);
            frameBuffer = null;
        }
    }

    void OnDestroy()
    {
        if (_refrBuffer != null)
        {
            RenderTexture.ReleaseTemporary(_refrBuffer);
            _refrBuffer = null;
        }
        if (frameBuffer != null)
        {
            RenderTexture.ReleaseTemporary(frameBuffer);
            frameBuffer = null;
        }
    }

    void OnPreCull()
    {
        //update rendering info
        if (_refrBuffer != null)
        {
            // Frees a buffer from an earlier render that was not released.
            RenderTexture.ReleaseTemporary(_refrBuffer);
            _refrBuffer = null;
        }

        //If you set off the camera component editing does not copy
        //(or check in update occurs in time and recognition problem.
        if (!enabled || !gameObject.activeSelf)
        {
            return;
        }

        if (screenBuffer == null)
        {
            // Without a source image the camera turns itself off and renders nothing.
            cam.enabled = false;
            return;
        }

        RenderBuffer dbs = Graphics.activeDepthBuffer;

        //Copy refraction camera component from original camera object
        cam.CopyFrom(parentCamera);
        cam.projectionMatrix = parentCamera.projectionMatrix;
        cam.rect = new Rect(0f, 0f, 1f, 1f);
        cam.clearFlags = CameraClearFlags.Nothing;
        // Depth is set just above the parent's, after the copy overrides viewport and clearing.
        cam.depth += 0.1f;
        cam.cullingMask = cullMask;
        cam.backgroundColor = backgroundColor;

        if (cpeParent != null)
        {
            cpe.enabled = cpeParent.enabled;
            if (cpe.enabled && !copyCpe)
            {
                copyCpe = true;
                ClientUtilityDefine.CopyComponent<CameraPerspectiveEditor>(cpeParent, cpe);
            }
        }
        if (_refrBuffer != null)
        {
            RenderTexture.ReleaseTemporary(_refrBuffer);
            _refrBuffer = null;
        }
        if (_refrBuffer == null)
        {
            // The temporary matches screenBuffer's size, has no depth bits and uses linear
            // read/write.
            _refrBuffer = RenderTexture.GetTemporary(screenBuffer.width, screenBuffer.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
        }

        //set refracting render texture
        cam.targetTexture = screenBuffer;

        RenderTexture.active = _refrBuffer;
        // Clears only the colour of _refrBuffer to transparent black and leaves depth alone.
        GL.Clear(false, true, cam.backgroundColor);
        // Tells Unity that drawing into screenBuffer without clearing it is intended.
        screenBuffer.MarkRestoreExpected();
        // Colour goes into _refrBuffer while depth comes from screenBuffer, so the scene's
        // existing depth is reused.
        cam.SetTargetBuffers(_refrBuffer.colorBuffer, screenBuffer.depthBuffer);
        // Cleared so the next render needs a new source from RainDrop.
        screenBuffer = null;
    }
}
