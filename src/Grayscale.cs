/*
 * Full-screen image effect that draws the camera image through either a grayscale or an inverse
 * material and passes strength and brightness to the shader. The material is chosen each frame
 * from screenType. Start turns the component off when image effects or either shader are
 * unavailable, and OnDestroy frees both materials.
 */
using UnityEngine;

public class Grayscale : MonoBehaviour
{
	public enum ScreenType
	{
		Grayscale,
		Inverse,
	}

	/// <summary>
	/// Both values are sent to the shader every frame, as _Strength and _Brightness.
	/// </summary>
	public float strength = 0.8f;
	public float brightness = 1f;
	private Shader grayscaleShader;
    private Shader inverseShader;
    private Material m_Material;
	private Material m_grayscaleMaterial;
	private Material m_inverseMaterial;
	public ScreenType screenType = ScreenType.Grayscale;

	int width;
	int height;
	Camera thisCamera;
	[HideInInspector]
	public Camera parentCamera;

	void Awake()
	{
		width = Screen.width;
		height = Screen.height;
		thisCamera = GetComponent<Camera>();
	}

	void Start()
	{
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}

		grayscaleShader = Shader.Find("Hidden/Grayscale");
		if (!grayscaleShader || !grayscaleShader.isSupported)
		{
			enabled = false;
		}

        inverseShader = Shader.Find("Hidden/Inverse");
        if (!inverseShader || !inverseShader.isSupported)
        {
            enabled = false;
        }

		m_grayscaleMaterial = new Material(grayscaleShader);
		m_grayscaleMaterial.hideFlags = HideFlags.HideAndDontSave;

        m_inverseMaterial = new Material(inverseShader);
        m_inverseMaterial.hideFlags = HideFlags.HideAndDontSave;

        m_Material = m_grayscaleMaterial;
	}

	public Material material
	{
		get
		{
			return m_Material;
		}
	}

	void OnDestroy()
	{
		if (m_grayscaleMaterial != null)
		{
			// Materials are destroyed immediately in the editor and with a deferred Destroy in a
			// player.
			if (Application.isEditor)
				DestroyImmediate(m_grayscaleMaterial);
			else
				Destroy(m_grayscaleMaterial);
		}

		if (Application.isEditor)
			DestroyImmediate(m_inverseMaterial);
		else
			Destroy(m_inverseMaterial);
	}

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
		// Choosing here lets screenType change at runtime; the material property then returns the
		// choice.
		switch (screenType)
		{
		case ScreenType.Grayscale:
			m_Material = m_grayscaleMaterial;
			break;

		case ScreenType.Inverse:
			m_Material = m_inverseMaterial;
			break;
		}

		material.SetFloat("_Strength", strength);
		material.SetFloat("_Brightness", brightness);

        Graphics.Blit(source, destination, material);
    }
}
