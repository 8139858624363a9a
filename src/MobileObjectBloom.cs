/*
 * Produces an object-only bloom: a hidden helper camera renders the scene through a replacement
 * shader into a separate buffer, which is blurred at two scales and composited over the main
 * image. Start checks platform support, creates that camera with a MobileObjectBloomCamera
 * component and adds a BloomChecker if none is present. Each frame OnRenderImage hands the screen
 * image and this component to the helper and renders it. It then builds a finer inner and a
 * coarser outer blurred copy in cached temporary textures, binds them as _Bloom0 and _Bloom1 with
 * their intensities and blits the source through pass 4. The helper's buffer is released every
 * frame, the cached textures only in OnDestroy.
 */
using System;
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class MobileObjectBloom : MonoBehaviour
{
    /// <summary>
    /// Property names by chain: index 0 is bound for the inner blur and index 1 for the outer one.
    /// </summary>
    readonly string[] bloomTexNames = new string[] { "_Bloom0", "_Bloom1", "_Bloom2", "_Bloom3", "_Bloom4", "_Bloom5" };
    readonly string[] bloomIntensityNames = new string[] { "_BloomIntensity0", "_BloomIntensity1", "_BloomIntensity2", "_BloomIntensity3", "_BloomIntensity4", "_BloomIntensity5" };

	private Shader      bloomShader;	
	[HideInInspector]
	public Material     bloomMaterial;

	[HideInInspector]
	public float[]      downsampleIntensity;

	private bool		isSupported;
    private MobileObjectBloomCamera  bloomCamera;
    private Camera               bloomCam;
	[HideInInspector]
	public RenderTextureFormat  rtFormat;

    [Range(0.0f, 2.0f)]
    [HideInInspector]
    public float intensity = 1.0f;
    [Range(0.1f, 3.0f)]
    public float blurSize = 1.0f;
    [Range(1, 6)]
    [HideInInspector]
	public int   blurIterations = 3;

    public float innerIntensity = 1.5f;
    public float outerIntensity = 1f;
    [Range(1, 4)]
    public int innerBlurSize = 2;
    [Range(16, 64)]
    public int outerBlurSize = 64;

    /// <summary>
    /// Chain targets, created on first use at that frame's size and reused at that size until
    /// OnDestroy.
    /// </summary>
    private RenderTexture[] innerRT = new RenderTexture[3];
    private RenderTexture[] outerRT = new RenderTexture[3];
    
    void Start ()
	{
        isSupported = true;
	    bloomShader = Shader.Find("Hidden/MobileObjectBloom");
        
		if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures || !SystemInfo.SupportsRenderTextureFormat(rtFormat) || !bloomShader.isSupported)
			isSupported = false;

		Camera parentCamera = GetComponent<Camera>();

        if (isSupported && bloomCamera == null)
        {
            GameObject go = new GameObject("bloomCamera", typeof(Camera));

            bloomCam = go.GetComponent<Camera>();

            // Starts as a copy of the parent camera and is then disabled, so it renders only
            // through the explicit Render call in OnRenderImage.
            bloomCam.CopyFrom(parentCamera);
			((Behaviour)bloomCam).enabled = false;

            // HideAndDontSave keeps the helper camera out of the hierarchy and saved scenes, and
            // it is not destroyed on scene load. OnDestroy destroys it.
            go.hideFlags = HideFlags.HideAndDontSave;

            bloomCamera = go.AddComponent<MobileObjectBloomCamera>();
			
			bloomCamera.parentCamera = parentCamera;
        }
		
		BloomChecker bloomChecker = GetComponent<BloomChecker>();
		
		if (bloomChecker == null)
		{
			this.gameObject.AddComponent<BloomChecker>();
		}

        // Cleared so OnRenderImage allocates every chain texture on first use.
        for(int i = 0; i < 3; i++) 
        {
            innerRT[i] = null;
            outerRT[i] = null;
        }
    }

	// Called when we are done and about to be destroyed
	void OnDestroy()
	{
		// Explicitly destroy the blur material
		// Normally, Unity would collect shaders and textures on garbage collection
		// Since OnDestroy during edit is never called, we might accumulate a ton of
		// textures and shaders.
		// IMPORTANT NOTE: Destroying resources is a non-recoverable action!
		
		if (Application.isEditor)
			DestroyImmediate(this.bloomMaterial);
		else
			Destroy(this.bloomMaterial);

		if (bloomCamera != null)
		{
			if (Application.isEditor)
				DestroyImmediate(bloomCamera.gameObject);
			else
				Destroy(bloomCamera.gameObject);
		}
			
        // Each slot is checked because a chain may never have rendered.
        for (int i = 0; i < 3; i++)
        {
            if(innerRT[i] != null)
                RenderTexture.ReleaseTemporary(innerRT[i]);

            if(outerRT[i] != null)
                RenderTexture.ReleaseTemporary(outerRT[i]);
        }        
	}
	
    void OnRenderImage (RenderTexture source, RenderTexture destination) 
	{
		// Falls back to a plain copy when the device lacks support or the helper camera was never
		// set up.
		if (!isSupported || bloomCamera == null || bloomCamera.GetCamera() == null)
		{
			Graphics.Blit (source, destination);
			
			return;
		}
		
		// The helper sizes its buffer from this image and may share its depth, so it must be set
		// before Render; it reads rtFormat through mob.
		bloomCamera.screenBuffer = source;
		
		if (!bloomMaterial)
		{
			bloomMaterial = new Material(bloomShader);
			bloomMaterial.hideFlags = HideFlags.HideAndDontSave;	 
		}

		bloomCamera.mob = this;

		bloomCam.Render();
		
		RenderTexture renderTexture = bloomCamera._bloomBuffer;

		float bufferWidth      = (float)bloomCamera._bloomBuffer.width;
		float bufferHeight     = (float)bloomCamera._bloomBuffer.height;
		// Ratio applied to both intensities, e.g. an originWidth of 1280 over a 1920-wide buffer
		// gives about 0.67; it uses the width before the scaling below.
		float originBufferRate = OptionManager.Instance.originWidth / bufferWidth;
		float screenBufferRate = 720.0f  / bufferHeight;

		// Only sizes above 720 lines are scaled down for the chain textures, keeping the aspect:
		// 2560x1440 is treated as 1280x720; the buffer itself is unchanged.
		if (bufferHeight > 720)
		{
			bufferWidth  *= screenBufferRate;
			bufferHeight *= screenBufferRate;
		}

        // E.g. 1280x720 with innerBlurSize 2 gives 640x360 for pass 0 and 320x180 for the blur
        // pair.
        int width = (int)bufferWidth / innerBlurSize;
        int height = (int)bufferHeight / innerBlurSize;

        if (innerRT[0] == null)
            innerRT[0] = RenderTexture.GetTemporary(width, height, 0, rtFormat, RenderTextureReadWrite.sRGB);
        
        RenderTexture downsample = innerRT[0];
		
        downsample.DiscardContents();
	
        Graphics.Blit(renderTexture, downsample, bloomMaterial, 0);
		
		renderTexture = downsample;

        width /= 2;
        height /= 2;

        // Two rounds ping-pong between slots 1 and 2 with passes 1 and 2; _BlurSize is blurSize,
        // then twice it, and the second round reads innerRT[2] back into innerRT[1].
        for ( int i = 0; i < 2; i++ )
		{
           float blurSizeRate = blurSize * (1 + i);

	        bloomMaterial.SetFloat("_BlurSize", blurSizeRate);

            if (innerRT[1] == null)
                innerRT[1] = RenderTexture.GetTemporary(width, height, 0, rtFormat, RenderTextureReadWrite.sRGB);
            
            innerRT[1].DiscardContents();
            Graphics.Blit(downsample, innerRT[1], bloomMaterial, 1);

	        downsample = innerRT[1];

            if (innerRT[2] == null)
                innerRT[2] = RenderTexture.GetTemporary(width, height, 0, rtFormat, RenderTextureReadWrite.sRGB);
            
            innerRT[2].DiscardContents();
            Graphics.Blit(downsample, innerRT[2], bloomMaterial, 2);
	
	        downsample = innerRT[2];
        }
		
        bloomMaterial.SetTexture(bloomTexNames[0], downsample);
        bloomMaterial.SetFloat(bloomIntensityNames[0], innerIntensity * originBufferRate);

        width /= 2;
        height /= 2;

        width /= 2;
        height /= 2;

        width /= 2;
        height /= 2;

        width /= 2;
        height /= 2;

        // Sized from the scaled buffer again: 1280x720 with outerBlurSize 64 gives 20x11 for pass
        // 0 and 10x5 for the blur pair.
        width = (int)bufferWidth / outerBlurSize;
        height = (int)bufferHeight / outerBlurSize;

        if (outerRT[0] == null)
            outerRT[0] = RenderTexture.GetTemporary(width, height, 0, rtFormat, RenderTextureReadWrite.sRGB);
        
        downsample = outerRT[0];
		
        downsample.DiscardContents();
	
        // renderTexture now holds innerRT[0], so the outer chain downsamples the inner downsample
        // rather than the helper's buffer.
        Graphics.Blit(renderTexture, downsample, bloomMaterial, 0);
		
		renderTexture = downsample;

        width /= 2;
        height /= 2;

        for ( int i = 0; i < 2; i++ )
		{
           float blurSizeRate = blurSize * (1 + i);

	        bloomMaterial.SetFloat("_BlurSize", blurSizeRate);

            if (outerRT[1] == null)
                outerRT[1] = RenderTexture.GetTemporary(width, height, 0, rtFormat, RenderTextureReadWrite.sRGB);
            
            outerRT[1].DiscardContents();
            Graphics.Blit(downsample, outerRT[1], bloomMaterial, 1);

	        downsample = outerRT[1];

            if (outerRT[2] == null)
                outerRT[2] = RenderTexture.GetTemporary(width, height, 0, rtFormat, RenderTextureReadWrite.sRGB);
            
            outerRT[2].DiscardContents();
            Graphics.Blit(downsample, outerRT[2], bloomMaterial, 2);
	
	        downsample = outerRT[2];
        }
		
        bloomMaterial.SetTexture(bloomTexNames[1], downsample);
        bloomMaterial.SetFloat(bloomIntensityNames[1], outerIntensity * originBufferRate);

        int pass = 2;
        Graphics.Blit(source, destination, bloomMaterial, pass + 2);

	    // Returned and nulled every frame, so the helper's OnPreCull takes a fresh buffer sized to
	    // the next source.
	    RenderTexture.ReleaseTemporary(bloomCamera._bloomBuffer);
		bloomCamera._bloomBuffer = null;
    }
	
	/// <summary>
	/// Returns the arrays themselves, so a caller writing into them changes the names this
	/// component binds.
	/// </summary>
	public string[] GetBloomTexNames()
	{
		return bloomTexNames;
	}
	
	public string[] GetIntensityNames()
	{
		return bloomIntensityNames;
	}
}
