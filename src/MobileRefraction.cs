/*
 * Sets up a hidden camera that draws the Refraction layer over the main image, exposing the
 * unrefracted frame to shaders as _GrabTextureMobile. Start checks support, creates that camera
 * with a MobileRefractionCamera component, adds a RefractionChecker and publishes screen ratios as
 * global floats. On unsupported devices it swaps rain-drop particle shaders. Each frame
 * OnRenderImage copies the source to a temporary texture, binds it, makes the source the helper's
 * target, renders the helper and then passes the source through.
 */
using UnityEngine;

public class MobileRefraction : MonoBehaviour {

    [HideInInspector]
	public Camera   parentCamera;
	
	private bool				isSupported;
    private Shader              refractionShader;
    private Material            refractionMaterial;
    private MobileRefractionCamera   refrCamera;
    private Camera              refrCam;

    private Shader shader;
    private Material material;


	public Material simpleMtl;
	
	// Use this for initialization
	void Start ()
    {	
        if (parentCamera == null)
            parentCamera = GetComponent<Camera>();
        isSupported = true;
        refractionShader = Shader.Find("Hidden/MobileRefraction");
		
		if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures || !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32) || !refractionShader.isSupported)
			isSupported = false;
		
		if (isSupported && refrCamera == null)
        {
            GameObject go = new GameObject("refrCamera", typeof(Camera));

            refrCam = go.GetComponent<Camera>();

            refrCam.CopyFrom(parentCamera);
			((Behaviour)refrCam).enabled = false;

            go.hideFlags = HideFlags.HideAndDontSave;

            refrCamera = go.AddComponent<MobileRefractionCamera>();
			
			refrCamera.parentCamera = parentCamera;
        }
        
		this.gameObject.AddComponent<RefractionChecker>();
		
		// Ratios of originWidth and originHeight to the screen, e.g. 1280 over 1920 gives about
		// 0.67.
		float an = (float)OptionManager.Instance.originWidth / (float)Screen.width;
        float al = (float)OptionManager.Instance.originHeight / (float)Screen.height;
        Shader.SetGlobalFloat("refrRateWidth", an);
        Shader.SetGlobalFloat("refrRateHeight", al);

        shader = Shader.Find("Hidden/FullScreenQuad");
        if (!material)
        {
            material = new Material(shader);
            material.hideFlags = HideFlags.HideAndDontSave;
        }

        CheckLowVersion();
    }

    /// <summary>
    /// Runs only when unsupported: particle renderers on or under this object using
    /// ATM/ParticleRainDrop get the simple shader and the Default layer; reading material gives
    /// each renderer its own copy, so only these change.
    /// </summary>
    void CheckLowVersion()
    {
        if (!isSupported)
        {
            Shader rainDropShader = Shader.Find("ATM/ParticleRainDropSimple");

            ParticleSystemRenderer[] objsParticle = this.gameObject.GetComponentsInChildren<ParticleSystemRenderer>();

            for (int i = 0; i < objsParticle.Length; i++)
            {
                ParticleSystemRenderer obj = objsParticle[i].gameObject.GetComponent<ParticleSystemRenderer>();

                if (obj.material.shader.name == "ATM/ParticleRainDrop")
                {
                    obj.material.shader = rainDropShader;
                    objsParticle[i].gameObject.gameObject.layer = LayerMask.NameToLayer("Default");
                }
            }
        }
    }

	// Update is called once per frame
	void Update ()
    {
	}

	// Called when we are done and about to be destroyed
	void OnDestroy()
	{
		// Explicitly destroy the blur material.
		// Normally, Unity would collect shaders and textures on garbage collection.
		// Since OnDestroy during edit is never called, we might accumulate a ton of
		// textures and shaders.
		// IMPORTANT NOTE: Destroying resources is a non-recoverable action!
		
		if (refractionMaterial != null)
        {
			if (Application.isEditor)
				DestroyImmediate(refractionMaterial);
			else
				Destroy(refractionMaterial);
		}

		// The helper object is hidden and kept across scene loads, so it is destroyed here with
		// its owner.
		if (refrCamera != null)
        {
			if (Application.isEditor)
				DestroyImmediate(refrCamera.gameObject);
			else
				Destroy(refrCamera.gameObject);
		}
	}

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (!isSupported || refrCamera == null)
        {
			Graphics.Blit(source, destination);
			
			return;
		}
		
		// Allocated each frame at the source's size and format, because the end of this method
		// releases it.
		if (refrCamera.frameBuffer == null)
        {
            refrCamera.frameBuffer = RenderTexture.GetTemporary(source.width, source.height, 0, source.format, RenderTextureReadWrite.sRGB);
            refrCamera.frameBuffer.DiscardContents();
        }

        // Copied before the helper draws into source, so shaders sampling _GrabTextureMobile see
        // the frame without Refraction-layer objects.
        Graphics.Blit(source, refrCamera.frameBuffer);

        Shader.SetGlobalTexture("_GrabTextureMobile", refrCamera.frameBuffer);

        // The helper targets this in its OnPreCull and then drops it, so it must be handed over
        // before every Render.
        refrCamera.screenBuffer = source;

        refrCam.Render();

        if (!refractionMaterial)
        {
            refractionMaterial = new Material(refractionShader);
            refractionMaterial.hideFlags = HideFlags.HideAndDontSave;
        }

        Graphics.Blit(source, destination);

        RenderTexture.ReleaseTemporary(refrCamera.frameBuffer);
        refrCamera.frameBuffer = null;
    }
}
