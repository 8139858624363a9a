/*
 * Reveals a character by sweeping a clipping plane upward through its materials. Awake hides the
 * renderers when graphics quality isn't LOW and HDR is supported. Init repeats those checks, then
 * re-enables the renderers, swaps character shaders for a clip shader, adds a depth-texture
 * component to the camera and places an intersection plane. Once Init sets start, Update raises
 * the plane each frame and feeds its position and normal to the materials. When the plane reaches
 * the top, or the component is disabled, AppearEnd restores the old shaders, removes the depth
 * component, hides the plane and destroys this component.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MaterialAppear : MonoBehaviour
{
    #region private var

    const string bloomShaderName = "ATM/CharacterBloom";
    const string characterShaderName = "ATM/Character";
    const string clipShaderName = "ATM/CharacterBloomClip";

    Vector4 planePos = new Vector4();
    Vector4 planeNor = new Vector4();

    float minY = float.MaxValue;
    float maxY = float.MinValue;

    Transform plane;
    /// <summary>
    /// Parallel lists: lstOldShaders[i] is the shader lstMaterials[i] had before the swap, so
    /// AppearEnd can put each one back by index.
    /// </summary>
    List<Material> lstMaterials = new List<Material>();
    List<Shader> lstOldShaders = new List<Shader>();
    #endregion

    #region public var

    /// <summary>
    /// Sign applied to planeNor before it reaches the shaders; the default -1 flips the (0,1,0)
    /// normal set in Start so it points down.
    /// </summary>
    public float Up = -1.0f;
    public float speed = 1.0f;
    [HideInInspector]
    public Camera materialCamera = null;

    Color intersectionPlaneColor = new Color(255, 255, 255);
    float bloomIntensity = 1.0f;

    public Color IntersectionPlaneColor
    {
        set { intersectionPlaneColor = value; }
        get { return intersectionPlaneColor; }
    }

    public float BloomIntensity
    {
        set { bloomIntensity = value; }
        get { return bloomIntensity; }
    }
    #endregion

    public void Init()
    {
        // These two early returns mirror the check in Awake, so renderers has been filled by
        // DisableRenderer whenever the loop below runs.
        if (ISingletonDontDestroy<OptionManager>.Instance.GetGraphicQuality() == OptionManager.GraphicQuality.LOW)
        {
            return;
        }

        if(!ISingletonDontDestroy<OptionManager>.Instance.IsSupportHDR())
        {
            return;
        }

        minY = float.MaxValue;
        maxY = float.MinValue;

        for (int i = 0; i < renderers.Length; i++)
        {
            Renderer r = renderers[i];
            r.enabled = true;
            minY = Mathf.Min(minY, r.bounds.min.y);
            maxY = Mathf.Max(maxY, r.bounds.max.y);
            // Only materials on the two character shaders are swapped; other materials on the same
            // renderer keep their shader and are never clipped.
            for (int j = 0; j < r.materials.Length; j++)
            {
                Material m = r.materials[j];
                if (m.shader.name == bloomShaderName ||
                    m.shader.name == characterShaderName)
                {
                    lstMaterials.Add(m);
                    lstOldShaders.Add(m.shader);
                    m.shader = ISingletonWithPrefab<ShaderManager>.Instance.characterBloomClip;
                }
            }
        }

        // The sweep range is fixed here: the plane starts at world y = -1, and Update ends the
        // effect once it passes y = 1.
        minY = -1.0f;
        maxY = 1.0f;

        DepthTexture depth = null;
        // The DepthTexture component goes on materialCamera, falling back to Camera.main when none
        // was given; AppearEnd later removes it from that same camera.
        if (materialCamera != null)
        {
            depth = materialCamera.gameObject.AddComponent<DepthTexture>();
        }
        else
        {
            materialCamera = Camera.main;
            depth = materialCamera.gameObject.AddComponent<DepthTexture>();
        }

        depth.cameraDepthShader = ISingletonWithPrefab<ShaderManager>.Instance.cameraDepth;

        GameObject pl = ISingletonWithPrefab<ShaderManager>.Instance.intersectionPlaneInstance;
        if (pl != null)
        {
            pl.SetActive(true);
            MeshRenderer planeRenderer = pl.GetComponent<MeshRenderer>();
            if (planeRenderer)
            {
                planeRenderer.material.color = intersectionPlaneColor;
                planeRenderer.material.SetFloat("_BloomIntensity", bloomIntensity);
            }

            plane = pl.transform;
            plane.position = transform.position;
            Vector3 nv = plane.position;
            nv.y = minY;
            // The Vector3 to Vector4 conversion leaves w at 0 in planePos.
            plane.position = planePos = nv;

            // Layer Setting
            pl.layer = this.gameObject.layer;
        }
        else
        {
            plane = null;
        }

        for (int i = 0; i < lstMaterials.Count; i++)
        {
            Material m = lstMaterials[i];
            m.SetVector("_PlanePos", planePos);
            m.SetVector("_PlaneNor", planeNor * Up);
        }

        start = true;
    }

    Renderer[] GetRenderers(GameObject go)
    {
        Renderer[] skins = go.GetComponentsInChildren<SkinnedMeshRenderer>();
        Renderer[] meshs = go.GetComponentsInChildren<MeshRenderer>();
        // Union merges skinned and plain mesh renderers and drops any duplicates.
        skins = skins.Union(meshs).ToArray();

        return skins;
    }
    void DisableRenderer()
    {
        renderers = GetRenderers(gameObject);
        for (int i = 0; i < renderers.Length; i++)
        {
            Renderer r = renderers[i];
            r.enabled = false;
        }
    }

    void Awake()
    {
        if(ISingletonDontDestroy<OptionManager>.Instance.GetGraphicQuality() != OptionManager.GraphicQuality.LOW &&
           ISingletonDontDestroy<OptionManager>.Instance.IsSupportHDR())
        {
            DisableRenderer();
        }
    }
    // Use this for initialization

    void Start()
    {
        planePos = new Vector4(0.0f, 1.0f, 0.0f, 1.0f);
        planeNor = new Vector4(0.0f, 1.0f, 0.0f, 1.0f);
    }

    Renderer[] renderers;
    bool start = false;

    // Update is called once per frame
    void Update()
    {
        if (start)
        {
            if (planePos.y < maxY)
            {
                // Example: with appearSpeed 0.5 the plane rises 0.5 units per second, so the sweep
                // from -1 to 1 takes about 4 seconds.
                planePos.y += Time.deltaTime * ISingletonWithPrefab<ShaderManager>.Instance.appearSpeed;
                for (int i = 0; i < lstMaterials.Count; ++i)
                {
                    Material m = lstMaterials[i];
                    m.SetVector("_PlanePos", planePos);
                    m.SetVector("_PlaneNor", planeNor * Up);
                }
                if (plane != null)
                {
                    plane.position = planePos;
                }
            }
            else
            {
                AppearEnd();
            }
        }
    }

    /// <summary>
    /// Disabling mid-sweep ends the effect at once, so the shaders are restored rather than left on
    /// the clip shader.
    /// </summary>
    void OnDisable()
    {
        AppearEnd();
    }

    void AppearEnd()
    {
        for (int i = 0; i < lstMaterials.Count; ++i)
        {
            Material m = lstMaterials[i];
            m.shader = lstOldShaders[i];
        }

        if(materialCamera != null)
        {
            DepthTexture dt = materialCamera.gameObject.GetComponent<DepthTexture>();
            if(dt != null)
            {
                Destroy(dt);
            }
        }

        if (plane != null)
        {
			plane.gameObject.SetActive(false);
        }
        // Destroying the component makes the effect one-shot; a new reveal needs a fresh
        // MaterialAppear.
        Destroy(this);
    }
}
