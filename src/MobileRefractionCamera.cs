/*
 * Configures the hidden refraction camera before each render. It copies the parent camera and its
 * projection, draws only the Refraction layer without clearing, and targets the screen image
 * MobileRefraction handed over. It also mirrors an optional CameraPerspectiveEditor from the
 * parent and releases its temporary buffers when disabled or destroyed.
 */
using UnityEngine;

public class MobileRefractionCamera : MonoBehaviour
{
	public RenderTexture _refrBuffer;
    [HideInInspector]
    public RenderTexture screenBuffer;
    [HideInInspector]
    public RenderTexture frameBuffer;
    [HideInInspector]
    public Camera        parentCamera;
	
	private Camera	cam;
	private CameraPerspectiveEditor cpeParent;
	private CameraPerspectiveEditor cpe;
	private bool    copyCpe;
	int cullMask;
	Color backgroundColor;

    void Awake()
	{
		cam                = GetComponent<Camera>();

		cullMask = 1 << LayerMask.NameToLayer("Refraction");
		backgroundColor = new Color(0, 0, 0, 0);
	}
	
	void Start ()
	{
        cpeParent = parentCamera.GetComponent<CameraPerspectiveEditor>();

        if (cpeParent != null)
        {
            cpe = gameObject.AddComponent<CameraPerspectiveEditor>();
        }
	}
	
    void OnDisable()
	{
		if ( _refrBuffer != null )
		{
	        RenderTexture.ReleaseTemporary(_refrBuffer);
		    _refrBuffer = null;
		}
		
        if ( frameBuffer != null )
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
		if ( _refrBuffer != null )
		{
	        RenderTexture.ReleaseTemporary(_refrBuffer);
		    _refrBuffer = null;
		}
	
		if (!enabled || !gameObject.activeSelf)
			return;

        if (screenBuffer == null)
        {
            cam.enabled = false;
            return;
        }

		cam.CopyFrom(parentCamera);
		
		cam.projectionMatrix	= parentCamera.projectionMatrix;
		cam.rect				= new Rect(0, 0, 1, 1);
		cam.clearFlags			= CameraClearFlags.Nothing;
		// Applied after CopyFrom, so the depth is always the parent's plus 0.1.
		cam.depth				+= 0.1f;
		cam.cullingMask			= cullMask;
		cam.backgroundColor		= backgroundColor;

        if (cpeParent != null)
        {
            cpe.enabled = cpeParent.enabled;

            // The parent's settings are copied only the first time the copy is enabled; later
            // changes on the parent are not copied again.
            if (cpe.enabled && !copyCpe)
            {
                copyCpe = true;
                cpeParent.CopyComponent<CameraPerspectiveEditor>(cpe);
            }
        }
				
        cam.targetTexture = screenBuffer;
        // Cleared so each target serves one render; a later cull with no new target disables the
        // camera.
        screenBuffer = null;
	}
}
