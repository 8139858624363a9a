/*
 * Applies a two-level bloom image effect to the attached camera and can animate its intensities
 * and blur width over time. CheckCamera runs once to find the camera, build the material from the
 * Hidden/LDRBloom shader, publish a global half-pixel offset and call EnableEffecst. EnableEffecst
 * sets the camera's clear mode and restarts the animation from the curves' start values. Each
 * frame OnRenderImage advances or re-applies the animated values, downsamples the source twice and
 * blurs each level in two passes. It then binds the results as _Bloom0 and _Bloom1 and draws the
 * source through pass 0. Intermediate textures sit in two static dictionaries keyed by size and
 * index, and only OnApplicationQuit releases them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LDRBloom : MonoBehaviour
{
	/// <summary>
	/// When true, OnRenderImage steps the curves through UpdateEffectAni; when false it re-uploads
	/// the last intensities each frame.
	/// </summary>
	public bool				effectAni_;
	/// <summary>
	/// When true the animation reverses at each end and plays back and forth; when false it holds
	/// the end value.
	/// </summary>
	public bool				loppingAni_;
	/// <summary>
	/// Seconds for one run through the curves; curve input is currentTime_ / duration_, so 1.5 s of
	/// 3 s samples at 0.5.
	/// </summary>
	public float			duration_ = 3.0f;
	public AnimationCurve	ani0_;
	public AnimationCurve	ani1_;
	public AnimationCurve	blurSize_;
	public Color			blurColor_;
	
	private Shader		shader;
	private Material	material;
	private bool		isSupported;
	private Camera		thisCamera;

	private float		currentTime_    = 0.0f;
	
	private bool		inverse_        = false;
	
	private float		intensityAni0_  = 2.0f;
	private float		intensityAni1_  = 0.05f;
	private float		blurSizeAni_    = 3.0f;
	
	/// <summary>
	/// Keyed as width.height.index, for example 960.540.0; static, so every LDRBloom shares these
	/// textures across frames.
	/// </summary>
	static private Dictionary<string, RenderTexture>	_dicRenderTextureBuffer		= new Dictionary<string, RenderTexture>();
	static private Dictionary<string, RenderTexture>	_dicRenderTextureSubBuffer	= new Dictionary<string, RenderTexture>();
	
	/// <summary>
	/// Textures taken by GetTemporary stay pooled until here, where they are returned and the maps
	/// emptied.
	/// </summary>
	private void OnApplicationQuit()
	{
		foreach (KeyValuePair<string, RenderTexture> rt in _dicRenderTextureBuffer)
		{
			RenderTexture.ReleaseTemporary(rt.Value);
		}
		_dicRenderTextureBuffer.Clear();
		
		
		foreach (KeyValuePair<string, RenderTexture> rt in _dicRenderTextureSubBuffer)
		{
			RenderTexture.ReleaseTemporary(rt.Value);
		}
		_dicRenderTextureSubBuffer.Clear();
	}
	
	public void EnableEffecst(bool enable, bool effectAni, bool effectAniLopping)
	{
		if (thisCamera == null)
		{
			CheckCamera();
		}
		
		enabled = enable;
		
		effectAni_	= effectAni;
		loppingAni_	= effectAniLopping;
		
		// Disabled clears only depth, so the camera draws over what earlier cameras left; enabled
		// clears to black.
		if (!enable)
		{
			thisCamera.clearFlags = CameraClearFlags.Depth;
		}
		else
		{
			thisCamera.clearFlags = CameraClearFlags.Color;
			thisCamera.backgroundColor = Color.black;
		}
		
		ImageEffectOffset imageEffectOffset = gameObject.GetComponent<ImageEffectOffset>();
		
		if (imageEffectOffset != null)
		imageEffectOffset.enabled = enable;

		// Every enable or disable restarts the animation at curve time 0.
		intensityAni0_ = ani0_.Evaluate(0.0f);
		intensityAni1_ = ani1_.Evaluate(0.0f);
		blurSizeAni_   = blurSize_.Evaluate(0.0f);
		
		currentTime_   = 0.0f;
	}
	
	public void EnableEffecst(bool enable)
	{
		EnableEffecst(enable, effectAni_, loppingAni_);
	}
	
	// Use this for initialization
	private void Start()
	{
		CheckCamera();
	}
	
	void CheckCamera()
	{
		if (thisCamera != null)
		return;
		
		thisCamera = GetComponent<Camera>();
		isSupported = true;
		
		shader = Shader.Find("Hidden/LDRBloom");
		// Without the shader the component turns itself off and returns, so no material or
		// half-pixel value is set.
		if (shader == null)
		{
			Debug.Log("srry, Hidden/LDRBloom not find");
			isSupported = false;
			enabled = false;
			return;
		}
		
		if (!material)
		material = new Material(shader);
		
		// On any failure the closing EnableEffecst(false) call also sets depth-only clearing and
		// disables the component.
		if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures || !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32) || !shader.isSupported)
		{
			isSupported = false;
			
			if (thisCamera != null)
			enabled = false;
		}
		
		currentTime_ = 0.0f;
		
		// RenderTexture은 뷰의 중앙(0.5)으로 매칭되는데 비해
		// 텍스쳐에서는 텍셀의 중심점(0.0)으로 보간이 이루어진다.
		// 텍셀의 중심점으로 보간이 이루어지면 중심에서 왼쪽으로 반픽셀, 오른쪽으로 반픽셀 더 샘플러가 동작하여
		// 원하지 않는 결과가 나온다. 이를 방지하기 위해 반픽셀 보정값 만큼 더 더해서 결과를 잡는다.
		
		Vector4 half_pixel = Vector4.zero;
		// Read once at setup, for example 0.5 / 1920, about 0.00026, on a 1920-wide screen.
		half_pixel.x = 0.5f / (float)Screen.width;
		half_pixel.y = 0.5f / (float)Screen.height;
		Shader.SetGlobalVector("halfPixel", half_pixel);

		EnableEffecst(isSupported, effectAni_, loppingAni_);
	}
	
	private void OnDestroy()
	{
		// A material made with new Material is not destroyed along with the component, so it is
		// freed here; the editor uses DestroyImmediate.
		if (Application.isEditor)
		{
			DestroyImmediate(this.material);
		}
		else
		{
			Destroy(this.material);
		}
	}
	
	private void OnEnable()
	{
		CheckCamera();
		EnableEffecst(isSupported);
	}
	
	private void OnDisable()
	{
		EnableEffecst(false);
	}

	// Update is called once per frame
	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Space))
		{
			bool enable = !gameObject.activeSelf;
			EnableEffecst(enable, enable, enable);
		}
	}
	
	private void UpdateEffectAni()
	{
		if (!inverse_)
		{
			if (currentTime_ < duration_)
			{
				// Dividing by the time scale turns scaled delta into real seconds, e.g. 0.01 at
				// timeScale 0.5 adds 0.02; OnRenderImage calls this only while timeScale is above
				// zero.
				currentTime_ += Time.deltaTime / Time.timeScale;
				
				if (currentTime_ > duration_)
				currentTime_ = duration_;
				
				intensityAni0_ = ani0_.Evaluate(currentTime_ / duration_);
				intensityAni1_ = ani1_.Evaluate(currentTime_ / duration_);
				blurSizeAni_   = blurSize_.Evaluate(currentTime_ / duration_);
				
				material.SetFloat("_BloomIntensity0", intensityAni0_);
				material.SetFloat("_BloomIntensity1", intensityAni1_);
			}
			else
			{
				// At the end the clock stays at duration_; looping flips the direction so later
				// frames run it back toward 0.
				if (loppingAni_)
				inverse_ = !inverse_;
			}
		}
		else
		{
			if (currentTime_ > 0.0f)
			{
				currentTime_ -= Time.deltaTime / Time.timeScale;
			
				if (currentTime_ < 0.0f)
				currentTime_ = 0.0f;
				
				intensityAni0_ = ani0_.Evaluate(currentTime_ / duration_);
				intensityAni1_ = ani1_.Evaluate(currentTime_ / duration_);
				blurSizeAni_   = blurSize_.Evaluate(currentTime_ / duration_);
				
				material.SetFloat("_BloomIntensity0", intensityAni0_);
				material.SetFloat("_BloomIntensity1", intensityAni1_);
			}
			else
			{
				if (loppingAni_)
				inverse_ = !inverse_;
			}
		}
	}

	private RenderTexture GetRenderTexture(int width, int height, int subIndex, RenderTextureFormat format)
	{
		string key = string.Format("{0}.{1}.{2}", width, height, subIndex);
		
		RenderTexture renderTexture = null;
		
		if (!_dicRenderTextureBuffer.ContainsKey(key))
		{
			// Allocated on the first request for a key and reused afterwards; DiscardContents
			// below signals that old pixels need not be kept.
			renderTexture = RenderTexture.GetTemporary(width, height, 0, format);
			renderTexture.filterMode = FilterMode.Bilinear;
			
			_dicRenderTextureBuffer.Add(key, renderTexture);
		}
		else
		{
			renderTexture = _dicRenderTextureBuffer[key];
		}
		
		renderTexture.DiscardContents();
				
		return renderTexture;
	}
	
	private RenderTexture GetRenderTextureSub(int width, int height, int Index, RenderTextureFormat format)
	{
		string key = string.Format("{0}.{1}.{2}", width, height, Index);
		
		RenderTexture renderTexture = null;
		
		if (!_dicRenderTextureSubBuffer.ContainsKey(key))
		{
			renderTexture = RenderTexture.GetTemporary(width, height, 0, format);
			renderTexture.filterMode = FilterMode.Bilinear;
			
			_dicRenderTextureSubBuffer.Add(key, renderTexture);
		}
		else
		{
			renderTexture = _dicRenderTextureSubBuffer[key];
		}
		
		renderTexture.DiscardContents();
		
		return renderTexture;
	}
	
	/// <summary>
	/// Exchanges the main texture under key with the sub texture under subKey, so the blurred
	/// result becomes the main buffer and the old one becomes the next blur target; both keys must
	/// already exist or the lookup throws.
	/// </summary>
	private void	SwapRenderTexture(int width, int height, int Index, int subWidth, int subHeight, int subIndex)
	{
		string key = string.Format("{0}.{1}.{2}", width, height, Index);
		string subKey = string.Format("{0}.{1}.{2}", subWidth, subHeight, subIndex);
		
		RenderTexture renderTexture = _dicRenderTextureBuffer[key];
		RenderTexture renderTextureSub = _dicRenderTextureSubBuffer[subKey];
		
		// Swap Texture
		
		_dicRenderTextureBuffer.Remove(key);
		_dicRenderTextureBuffer.Add(key, renderTextureSub);
		
		_dicRenderTextureSubBuffer.Remove(subKey);
		_dicRenderTextureSubBuffer.Add(subKey, renderTexture);
	}

	//====================
	//	OnRenderImage
	//====================
	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (effectAni_)
		{
			// The timeScale check also keeps UpdateEffectAni from dividing by zero while paused.
			if (0.0f < Time.timeScale)
			this.UpdateEffectAni();
		}
		else
		{
			material.SetFloat("_BloomIntensity0", intensityAni0_);
			material.SetFloat("_BloomIntensity1", intensityAni1_);
		}
		
		source.filterMode = FilterMode.Bilinear;
				
		// Level 0 is half size and level 1 a further quarter: a 1920x1080 source gives 960x540,
		// then 240x135.
		int width		= source.width / 2;
		int height		= source.height / 2;
		
		RenderTexture currentSource = source;
		
		// With blurSize 1 and one iteration, _BlurSize is blurSizeAni_ * 0.5, e.g. 1.5 for a curve
		// value of 3.
		float blurSize = 1.0f;
		int	  numTimes = 1;
		
		RenderTextureFormat format = RenderTextureFormat.ARGB32;
		
		material.SetColor("_BlurColor", blurColor_);
		
		for (int level = 0; level < 2; level++)
		{
			RenderTexture downsample = GetRenderTexture(width, height, level, format);
				
			// Pass
			Graphics.Blit(currentSource, downsample, material, 1);
			
			currentSource = downsample;
			
			for (int times = 0; times < numTimes; times++)
			{
				material.SetFloat("_BlurSize", (blurSizeAni_ * 0.5f + (float)times) * blurSize);
				
				// Pass
                RenderTexture blurX = GetRenderTextureSub(width, height, 0, format);
				Graphics.Blit(downsample, blurX, material, 2);

                // Pass
                RenderTexture blurY = GetRenderTextureSub(width, height, 1, format);
				Graphics.Blit(blurX, blurY, material, 3);
				
				downsample = blurY;
                // After the swap the blurred texture is this level's main buffer, and downsample
                // already points at it for binding below.
                SwapRenderTexture(width, height, level, width, height, 1);
			}
			
			switch (level)
			{
				case 0:
					material.SetTexture("_Bloom0", downsample);
				break;
				
				case 1:
					material.SetTexture("_Bloom1", downsample);
				break;
			}
			
			width	/= 4;
			height	/= 4;
		}
		
		// Pass
		Graphics.Blit(source, destination, material, 0);
	}
}
