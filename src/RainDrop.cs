/*
 * Adds a screen-space rain-drop refraction to this camera. Start checks that the device supports
 * it, creates a hidden, disabled refraction camera carrying RainDropCamera, adds RainDropChecker
 * and publishes global shader values for the resolution ratio and a half-pixel offset. Each frame,
 * OnRenderImage hands the source image to RainDropCamera, renders it by hand, blends the returned
 * buffer over the frame and releases it. When unsupported, the frame is copied unchanged.
 */
using UnityEngine;

public class RainDrop : MonoBehaviour
{
    bool isSupported;

    Shader refractionShader;
    Material refractionMaterial;

    //new usage refr camera
    RainDropCamera refrCamera = null;
    Camera refrCam = null;
    [HideInInspector]
    public Camera parentCamera;

    void Start()
    {
        // Store the camera
        parentCamera = GetComponent<Camera>();

        isSupported = true;

        refractionShader = Shader.Find("Hidden/MobileRefraction");

        // Disable if refraction is not supported on current machine.
        if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures || !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32) || !refractionShader.isSupported
        )
        {
            // With isSupported false, OnRenderImage only copies the frame.
            isSupported = false;
        }

        if (isSupported && refrCamera == null)
        {
            //copy refraction camera component from original camera object
            GameObject refrCameraObj = new GameObject("refrCamera", new System.Type[] { typeof(Camera)});
            refrCam = refrCameraObj.GetComponent<Camera>();
            refrCam.CopyFrom(parentCamera);
            // Kept disabled so it renders only when Render is called from OnRenderImage.
            refrCam.enabled = false;
            refrCameraObj.hideFlags = HideFlags.HideAndDontSave;
            refrCamera = refrCameraObj.AddComponent<RainDropCamera>();
            refrCamera.parentCamera = parentCamera;
        }

        gameObject.AddComponent(typeof(RainDropChecker));

        //uv offset(Do not use screen resolution)
        float refrRateWidth = (float)ISingletonDontDestroy<OptionManager>.Instance.originWidth/(float)Screen.width;
        float refrRateHeight = (float)ISingletonDontDestroy<OptionManager>.Instance.originHeight/(float)Screen.height;

        Shader.SetGlobalFloat("refrRateWidth", refrRateWidth);
        Shader.SetGlobalFloat("refrRateHeight", refrRateHeight);
        Vector4 halfOffset = Vector4.zero;
        // Half a pixel in UV terms, e.g. 0.5/1920 is about 0.00026.
        halfOffset.x = 0.5f/(float)Screen.width;
        halfOffset.y = 0.5f/(float)Screen.height;
        Shader.SetGlobalVector("halfPixel", halfOffset);
    }

    void OnDestroy()
    {
        // The camera object is hidden with HideAndDontSave, so it has to be destroyed here by
        // hand.
        if (refrCam != null)
        {
            if (Application.isEditor)
            {
                DestroyImmediate(refrCam.gameObject);
            }
            else
            {
                Destroy(refrCam.gameObject);
            }
        }
        if (refractionMaterial != null)
        {
            if (Application.isEditor)
            {
                DestroyImmediate(refractionMaterial);
            }
            else
            {
                Destroy(refractionMaterial);
            }
        }
    }

	void OnRenderImage(RenderTexture source, RenderTexture destination){

		if(isSupported == false || refrCamera == null){
			Graphics.Blit (source, destination);
			return;
		}

		//set screen buffer to refraction camera
		refrCamera.screenBuffer = source;
		//render to target texture
		refrCam.Render();

		// The material is made once, on the first supported frame, and reused after that.
		if(refractionMaterial == false ){
			refractionMaterial = new Material(refractionShader);
			refractionMaterial.hideFlags = HideFlags.HideAndDontSave;
		}

		// _refrBuffer is filled by RainDropCamera during the Render call above.
		refractionMaterial.SetTexture("_RefrTex", refrCamera._refrBuffer);
		Graphics.Blit(source, destination, refractionMaterial);

		// Released straight after the blit, so every frame takes a new temporary texture.
		if(refrCamera._refrBuffer != null){
		RenderTexture.ReleaseTemporary(refrCamera._refrBuffer);
		refrCamera._refrBuffer = null;
		}
	}
}
