/*
 * Drives the hidden helper camera owned by MobileObjectBloom. Before each cull it copies the
 * parent camera, swaps in a replacement shader for BloomEntity-tagged objects, and takes a
 * temporary color buffer the size of the handed-over screen image. It then clears that buffer and
 * renders into it, sharing the screen's depth buffer when allowed; the owner reads and releases
 * the buffer afterwards.
 */
using UnityEngine;

public class MobileObjectBloomCamera : MonoBehaviour
{
	public RenderTexture _bloomBuffer;
	private Shader		 bloomEntityShader;
    [HideInInspector]
    public RenderTexture screenBuffer;
    [HideInInspector]
    public Camera        parentCamera;

	private Camera		cam;
	
	private bool		powervr;

    public MobileObjectBloom    mob;
	
    public Camera GetCamera()
    {
        return cam;
    }

	void Awake()
	{
		bloomEntityShader = Shader.Find("Hidden/MobileObjectBloomEntity");
		cam               = GetComponent<Camera>();
		
		powervr = SystemInfo.graphicsDeviceName.ToLower().Contains("powervr");
	}
	
    void OnDisable()
	{

	}

    void OnDestroy()
	{	
		if (_bloomBuffer != null)
		{
	        RenderTexture.ReleaseTemporary(_bloomBuffer);
			_bloomBuffer = null;
	    }
	}

	void OnPreCull()
    {
		if (!enabled || !gameObject.activeSelf)
			return;
		
		cam.CopyFrom(parentCamera);
		
		cam.backgroundColor	   = new Color(0, 0, 0, 0);
		
		// 이펙트 종류
		// BloomEntity[Entity1, Entity2 ,Entity3] = Bloom RenderTexture에 그림
		cam.SetReplacementShader(bloomEntityShader, "BloomEntity");
		 
        cam.renderingPath = RenderingPath.Forward;
		
		if (_bloomBuffer == null)
		{
			_bloomBuffer = RenderTexture.GetTemporary(screenBuffer.width, screenBuffer.height, 0, mob.rtFormat, RenderTextureReadWrite.sRGB);
		}
		
		cam.clearFlags = CameraClearFlags.Nothing;
		
        RenderTexture.active = _bloomBuffer;
			
		// Colour is always cleared to transparent black; depth is cleared only when
		// activeMainActorEffect is set, which is also when the buffer's own depth is used below.
		GL.Clear(ShaderManager.Instance.activeMainActorEffect, true, cam.backgroundColor);
		
		cam.targetTexture = _bloomBuffer;
		
		// PowerVR에서는 프레임 버퍼를 공유하는 방식을 취하면 문제가 생긴다!
		if (!powervr && !ShaderManager.Instance.activeMainActorEffect)
		{
			screenBuffer.MarkRestoreExpected();
			
			// DepthBuffer를 ScreenBuffer에 Copy한 후 사용하고 있다.
			cam.SetTargetBuffers(_bloomBuffer.colorBuffer, screenBuffer.depthBuffer);
		}
		else
		{
			cam.SetTargetBuffers(_bloomBuffer.colorBuffer, _bloomBuffer.depthBuffer);
		}
	}

	void OnPreRender()
    {
		cam.projectionMatrix	= parentCamera.projectionMatrix;
    }
}
