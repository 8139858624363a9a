/*
 * Adds an extra height-clip pass material to each given renderer and raises its "_Offset" with
 * progress over raiseTime. Apply fills two lists: the pass material for each renderer, reused if
 * one is already attached, otherwise a new copy of multiPassMaterial appended to the renderer, and
 * the renderers themselves. UpdateProperties writes the offset on each call. When time is over, it
 * strips and destroys the pass on every recorded renderer and deactivates. Both lists are filled
 * only in Apply.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;



public class ShaderStateAlphaBlendRaise : ShaderStateMultiPass {

	public float raiseTime = 1.0f;
	public float raiseHeight = 2.0f;
	public float raiseOffset = 5.0f;

	private List<Material> lstMaterial = new List<Material>();
	private List<Renderer> lstRenderer = new List<Renderer>();

	// Use this for initialization
	void Awake () {

		state			= ShaderManager.State.Normal;
		multiPassState	= ShaderManager.MultiPassState.AlphaBlendRaise;
		isMultiPass		= true;		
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
		// The base update runs first, so it has processed this step before the time-over branch
		// returns.
		base.UpdateProperties (f, timeOver);

		if (timeOver)
		{
			// Release material
			for (int i = 0; i < lstRenderer.Count; ++i)
			{
				Renderer renderer = lstRenderer[i];

				// The materials array is copied to a list, edited, and assigned back. Only the
				// first height-clip material on each renderer is removed, because of the break.
				List<Material> lstMat = renderer.materials.ToList<Material>();
				for (int j = 0; j < lstMat.Count; ++j)
				{
					Material material = lstMat[j];
					if (lstMat[j].shader.name == "ATM/MeshAlphaBlendHeightClip")
					{
						Destroy(material);

						lstMat.RemoveAt(j);
						renderer.materials = lstMat.ToArray<Material>();

						break;
					}
				}
			}

			Deactive();
			return;
		}

		for (int i = 0; i < lstMaterial.Count; ++i)
		{
			if (lstMaterial[i] != null)
			{
				// The offset scales linearly with progress. With the default raiseOffset of 5, f =
				// 0.5 gives 2.5.
				float pOffSet = raiseOffset * f;
				lstMaterial[i].SetFloat("_Offset", pOffSet);
			}
		}

		BloomChecker.AddCount();
	}

	/// <summary>
	/// Apply the specified renderers and gameObject.
	/// </summary>
	public override void Apply (Renderer[] renderers, GameObject go)
	{
		// A null object returns before base.Apply, so nothing is set up or changed.
		if (go == null)
			return;

		base.Apply (renderers,go);

		// The timer is switched on here, whereas Frozen and Mez leave it off until Restore.
		updateTime  = raiseTime;
		updateTimer = true;

		// Clearing means a repeated Apply tracks only the renderers passed this time.
		lstMaterial.Clear();
		lstRenderer.Clear();

		for (int i = 0; i < renderers.Length; ++i)
		{
			Renderer renderer = renderers[i];

			bool alreadyHave = false;
			for (int j = 0; j < renderer.materials.Length; ++j)
			{
				Material material = renderer.materials[j];
				// This looks for the height-clip shader name, so a renderer already carrying
				// this pass reuses it instead of getting a new copy.
				if (material.shader.name == "ATM/MeshAlphaBlendHeightClip")
				{
					lstMaterial.Add (material);
					alreadyHave = true;
					break;
				}
			}

			if (!alreadyHave)
			{
				// Each renderer gets its own copy, so its properties can change and it can be
				// destroyed without touching multiPassMaterial.
				Material material = Instantiate<Material>(multiPassMaterial);
				Texture mainTex = null;
				Texture maskTex = null;

				// Textures come from the first material only. With no materials, the copy keeps
				// multiPassMaterial's textures and _Height.
				if (renderer.materials.Length > 0)
				{
					Material _material = renderer.materials[0];

					mainTex = _material.GetTexture("_MainTex");
					maskTex = _material.GetTexture("_MaskTex");

					material.SetTexture("_MainTex", mainTex);
					material.SetTexture("_MaskTex", maskTex);
					material.SetFloat("_Height", raiseHeight);
				}

				lstMaterial.Add(material);

				// The pass is appended after the existing materials rather than replacing them.
				List<Material> lstMat = renderer.materials.ToList<Material>();
				lstMat.Add(material);
				renderer.materials = lstMat.ToArray<Material>();
			}

			// Every renderer is recorded, including those whose pass was reused.
			lstRenderer.Add (renderer);
		}
	}
}
