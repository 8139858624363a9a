/*
 * Switches the first material of each renderer whose shader name contains "Character" to
 * characterDissolve. Over dissolveTime, it raises "_DissolveAmount" from 0 toward 1 with progress.
 * Apply sets the dissolve map, scale, line width, colors and bloom intensity, and edits materials
 * in place rather than adding a pass. Restore puts ShaderManager's characterShader back on the
 * recorded materials and deactivates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class ShaderStateDissolve : ShaderStateSinglePass {

	public Shader characterDissolve;
	public Texture dissolveMap;			// Dissolve texture
	public Vector2 dissolveMapScale;
	public Color dissolveColor;
	public Color dissolveBloomColor;

	[Range(0, 5)]	// Dissolve time
	public float dissolveTime			= 2.0f;
	[Range(0, 1)]	// Size of boader (Dissolve line)
	public float dissolveLineWidth	= 0.1f;
	public float dissolveBloomIntensity = 2.5f;

	private List<Material> lstMaterial = new List<Material>();


	// Use this for initialization
	void Awake () {

		state = ShaderManager.State.Dissolve;
	}

	// Update is called once per frame
	protected override void Update () {

		base.Update();
	}

	/// <summary>
	/// Updates the properties.
	/// </summary>
	protected override void UpdateProperties (float f, bool timeOver)
	{
		base.UpdateProperties (f, timeOver);

		for (int i = 0; i < lstMaterial.Count; ++i)
		{
			if (lstMaterial[i] != null)
			{
				// Mathf.Lerp clamps f to 0..1. f = 0.4 writes 0.4, and f = 1.3 writes 1.
				lstMaterial[i].SetFloat("_DissolveAmount", Mathf.Lerp(0f, 1f, f));				
			}

			// AddCount runs once per list entry, null entries included, and not at all when the
			// list is empty.
			BloomChecker.AddCount();
		}
	}

	/// <summary>
	/// Apply the specified renderers and gameObject.
	/// </summary>
	public override void Apply (Renderer[] renderers, GameObject go)
	{
		base.Apply (renderers, go);

		updateTime 		= dissolveTime;
		updateTimer 	= true;

		Color lineColor = dissolveColor;
		Color lineBloomColor = dissolveBloomColor;

		lstMaterial.Clear();

		for (int i = 0; i < renderers.Length; ++i)
		{
			Renderer renderer = renderers[i];

			// Min with 1 limits the edit to the first material. A renderer with no materials gives
			// 0 and is skipped.
			int len = Mathf.Min (renderer.materials.Length, 1);

			// can only change character's material
			for (int j = 0; j < len; ++j)
			{
				Material material = renderer.materials[j];

				if (material.shader.name.Contains("Character") == true)
				{
					// The main texture is read before the shader switch and written back after it,
					// so _MainTex keeps the original texture.
					Texture mainTex = material.mainTexture;

					material.shader = characterDissolve;
					
					material.SetTexture("_MainTex", mainTex);
					material.SetTexture("_DissolveMap", dissolveMap);
					material.SetTextureScale("_DissolveMap", dissolveMapScale);

					material.SetFloat("_DissolveLine", dissolveLineWidth);

					material.SetColor("_DissolveColor", lineColor);
					material.SetColor("_DissolveBloomColor", lineBloomColor);
					material.SetFloat("_BloomIntensity", dissolveBloomIntensity);

					// Each material starts undissolved, matching progress 0.
					material.SetFloat("_DissolveAmount", 0.0f);

					lstMaterial.Add (material);
				}
			}
		}
	}

	/// <summary>
	/// Restore shader.
	/// </summary>
	public override void Restore(bool force = false)
	{
		base.Restore (force);

		// Only materials recorded by the last Apply get characterShader back.
		for (int i = 0; i < lstMaterial.Count; ++i)
		{
			if (lstMaterial[i] != null)
				lstMaterial[i].shader = ISingletonWithPrefab<ShaderManager>.Instance.characterShader;
		}

		Deactive();
	}
}
