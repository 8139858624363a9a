/*
 * Camera bloom: the frame is downsampled by 4 and blurred, then downsampled by 4 again and
 * blurred. The two levels are bound as _Bloom0 and _Bloom1 for a final pass that writes the
 * destination. Intermediate textures live in two static dictionaries keyed by width, height and an
 * index, so they are reused across frames and shared by every HDRBloom, and are released only when
 * the application quits. Start turns the effect off when OptionManager reports no HDR support, and
 * low graphics quality reduces it to a plain copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class HDRBloom : MonoBehaviour
{
	/// <summary>
	/// Main buffer: one texture per size and level index.
	/// </summary>
	static Dictionary<string, RenderTexture> _dicRenderTextureBuffer = new Dictionary<string, RenderTexture>();

    void OnApplicationQuit()
    {
        var map = _dicRenderTextureBuffer.GetEnumerator();

        while (map.MoveNext())
        {
            RenderTexture.ReleaseTemporary(map.Current.Value);
        }

        _dicRenderTextureBuffer.Clear();

        var map2 = _dicRenderTextureSubBuffer.GetEnumerator();

        while (map2.MoveNext())
        {
            RenderTexture.ReleaseTemporary(map2.Current.Value);
        }

        _dicRenderTextureSubBuffer.Clear();
    }

	/// <summary>
	/// Returns the cached texture for the key, creating it on first use. DiscardContents marks the
	/// old contents as not needed, since every caller overwrites the texture.
	/// </summary>
	private RenderTexture GetRenderTexture(int width, int height, int subIndex, RenderTextureFormat format)
	{
		string key = string.Format("{0}.{1}.{2}", width, height, subIndex);
		RenderTexture value = null;
		if (!_dicRenderTextureBuffer.ContainsKey(key))
		{
			value = RenderTexture.GetTemporary(width, height, 0, format);
			value.filterMode = FilterMode.Bilinear;
			_dicRenderTextureBuffer.Add(key, value);
		}
		else
			value = _dicRenderTextureBuffer[key] as RenderTexture;

		value.DiscardContents();
		return value;
	}

	/// <summary>
	/// Exchanges the texture under the main key with the one under the sub key, so a blurred result
	/// becomes the level's main texture without a copy. Both keys must already exist, or the
	/// dictionary indexer throws.
	/// </summary>
	private void SwapRenderTexture(int width, int height, int Index, int subWidth, int subHeight, int subIndex)
	{
		string key = string.Format("{0}.{1}.{2}", width, height, Index);
		string subKey = string.Format("{0}.{1}.{2}", subWidth, subHeight, subIndex);

		RenderTexture current = _dicRenderTextureBuffer[key] as RenderTexture;
		RenderTexture newTexture = _dicRenderTextureSubBuffer[subKey] as RenderTexture;

		_dicRenderTextureBuffer.Remove(key);
		_dicRenderTextureBuffer.Add(key, newTexture);

		_dicRenderTextureSubBuffer.Remove(subKey);
		_dicRenderTextureSubBuffer.Add(subKey, current);
	}

	/// <summary>
	/// Sub buffer: the two ping-pong targets, index 0 and 1, for each size.
	/// </summary>
	static Dictionary<string, RenderTexture> _dicRenderTextureSubBuffer = new Dictionary<string, RenderTexture>();

	private RenderTexture GetRenderTextureSub(int width, int height, int Index, RenderTextureFormat format)
	{
		string key = string.Format("{0}.{1}.{2}", width, height, Index);
		RenderTexture value = null;
		if (!_dicRenderTextureSubBuffer.ContainsKey(key))
		{
			value = RenderTexture.GetTemporary(width, height, 0, format);
			value.filterMode = FilterMode.Bilinear;
			_dicRenderTextureSubBuffer.Add(key, value);
		}
		else
			value = _dicRenderTextureSubBuffer[key] as RenderTexture;

		value.DiscardContents();
		return value;
	}

	private Shader shader;
	private Material material;
	public float bloomIntensity0 = 2f;
	public float bloomIntensity1 = 0.05f;
	public float blurSize = 4.0f;

	private bool isSupported = true;

	public bool force;

	Camera thisCamera;
	bool check = false;

	// Use this for initialization
	void Start()
	{
		thisCamera = GetComponent<Camera>();
		isSupported = true;
		shader = Shader.Find("Hidden/HDRBloom");
		if (!material)
		{
			material = new Material(shader);
			material.hideFlags = HideFlags.HideAndDontSave;
		}

		isSupported = ISingletonDontDestroy<OptionManager>.Instance.IsSupportHDR();
		if ( !isSupported && thisCamera != null )
		{			
			thisCamera.hdr = false;
			this.enabled = false;
		}

		if ( GetComponent<BloomChecker>() == null)
			gameObject.AddComponent<BloomChecker>();

		Vector4 halfPixel = Vector4.zero;
		// Half a texel in UV units, e.g. 0.5 / 1920 ≈ 0.00026, published to all shaders.
		halfPixel.x = 0.5f / Screen.width;
		halfPixel.y = 0.5f / Screen.height;
		Shader.SetGlobalVector("halfPixel", halfPixel);
	}

	void OnDestroy()
	{
		if (Application.isEditor)
			DestroyImmediate(material);
		else
			Destroy(material);
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
        if(!isSupported)
        {
            Graphics.Blit(source, destination);
            return;
        }

        // Low quality skips bloom but still copies the image through.
        if (ISingletonDontDestroy<OptionManager>.Instance.GetGraphicQuality() == OptionManager.GraphicQuality.LOW)
        {
            Graphics.Blit(source, destination);
            return;
        }

		if (!check)
			check = true;

		material.SetFloat("_BloomIntensity0", bloomIntensity0);
		material.SetFloat("_BloomIntensity1", bloomIntensity1);
		source.filterMode = FilterMode.Bilinear;
		// Example: a 1920x1080 source gives a 480x270 first level and, after the division at the
		// loop end, a 120x67 second level.
		int width = source.width / 4;
		int height = source.height / 4;

		RenderTexture inputRT = source;

		float blurSizeRate = 1.0f;
		int arraySize = 2;

		RenderTextureFormat format = source.format;

		for (int i = 0; i < 2; ++i)
		{
			RenderTexture levelRT = this.GetRenderTexture(width, height, i, format);
			// Pass 1 downsamples the source for the first level; pass 4 downsamples the previous
			// blurred level for the second.
			Graphics.Blit(inputRT, levelRT, material, i == 0 ? 1 : 4);
			inputRT = levelRT;

			// Each iteration blurs with pass 2 and then pass 3 through the two sub textures and
			// swaps the result into the main slot. Traced with main texture A and sub textures B
			// and C: the first swap stores C in main and A in sub 1, and the second stores A back.
			// After two iterations levelRT is A again, the object inputRT holds, so the next level
			// downsamples the blurred image.
			for (int j = 0; j < arraySize; ++j)
			{
				// With the default blurSize of 4 the two iterations use blur sizes 2 and 3.
				material.SetFloat("_BlurSize", (blurSize * 0.5f + j) * blurSizeRate);

				RenderTexture tmpRT = this.GetRenderTextureSub(width, height, 0, format);
				Graphics.Blit(levelRT, tmpRT, material, 2);
				levelRT = tmpRT;

				tmpRT = this.GetRenderTextureSub(width, height, 1, format);
				Graphics.Blit(levelRT, tmpRT, material, 3);
				levelRT = tmpRT;

				// After the swap, levelRT refers to the texture now stored in the main buffer under
				// index i.
				this.SwapRenderTexture(width, height, i, width, height, 1);
			}

			switch (i)
			{
				case 0:
					material.SetTexture("_Bloom0", levelRT);
					break;
				case 1:
					material.SetTexture("_Bloom1", levelRT);
					break;
			}

			width /= 4;
			height /= 4;
		}

		// Pass 0 combines the source with the two bound bloom levels into the destination.
		Graphics.Blit(source, destination, material, 0);
	}
}
