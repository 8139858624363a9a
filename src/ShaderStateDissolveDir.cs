/*
 * Switches the first character material of each renderer to characterDissolveDir. Over
 * dissolveUpTime, it moves "_DissolveStart" from the model's y up to 3 units above it. Apply keeps
 * the game object as model. UpdateProperties rereads the model's position on each call, so the
 * range follows the model's current height. Restore puts characterShader back and deactivates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class ShaderStateDissolveDir : ShaderStateSinglePass {

	public Shader characterDissolveDir;
	public Texture dissolveUpMap;			// Dissolve texture
	public Vector2 dissolveUpMapScale;
	public float dissolveUpLine;
	public float dissolveUpTime;

	private GameObject model;

	private List<Material> lstMaterial = new List<Material>();


	// Use this for initialization
	void Awake () {

		state = ShaderManager.State.DissolveUp;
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

		// If Apply never stored a model, or the model has been destroyed, the materials keep their
		// last values.
		if (model == null)
			return;
		
		Vector3 position = model.transform.position;

		for (int i = 0; i < lstMaterial.Count; ++i)
		{
			if (lstMaterial[i] != null)
			{
				// Lerp clamps f. With position.y = 1 and f = 0.5, the start is 2.5, and from f = 1
				// onward it is 4.
				lstMaterial[i].SetFloat("_DissolveStart", Mathf.Lerp(position.y, position.y + 3f, f));
			}
		}
	}

	/// <summary>
	/// Apply the specified renderers and gameObject.
	/// </summary>
	public override void Apply (Renderer[] renderers, GameObject go)
	{
		if (go == null)
			return;

		base.Apply (renderers, go);

		updateTime 		= dissolveUpTime;
		updateTimer 	= true;

		// The object is kept so later updates can read its current position.
		model = go;

		Vector3 position = go.transform.position;

		lstMaterial.Clear();

		for (int i = 0; i < renderers.Length; ++i)
		{
			Renderer renderer = renderers[i];

			int len = Mathf.Min (renderer.materials.Length, 1);

			// can only change character's material
			for (int j = 0; j < len; ++j)
			{
				Material material = renderer.materials[j];

				if (material.shader.name.Contains("Character") == true)
				{
					Texture mainTex = material.mainTexture;

					material.shader = characterDissolveDir;
					
					material.SetTexture("_MainTex", mainTex);
					material.SetTexture("_DissolveMap", dissolveUpMap);
					material.SetTextureScale("_DissolveMap", dissolveUpMapScale);

					material.SetFloat("_DissolveLine", dissolveUpLine);
					// The initial start equals the object's y, which matches what UpdateProperties
					// writes at f = 0.
					material.SetFloat("_DissolveStart", position.y);

					lstMaterial.Add (material);
				}
			}
		}
	}

	/// <summary>
	/// Restore shader.
	/// </summary>
	public override void Restore (bool force = false)
	{
		base.Restore (force);

		for (int i = 0; i < lstMaterial.Count; ++i)
		{
			if (lstMaterial[i] != null)
				lstMaterial[i].shader = ISingletonWithPrefab<ShaderManager>.Instance.characterShader;
		}

		Deactive();
	}
}
