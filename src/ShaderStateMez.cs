/*
 * Adds a mez pass to each renderer: a copy of multiPassMaterial set with rate, speed, minValue and
 * "_RestoreRate" 1, or an existing "ATM/CharacterDamageAdd" material reused. Apply leaves
 * updateTimer false. Restore without force turns it on and enters MezRestore, where _RestoreRate
 * lerps from 1 to 0. When time is over, one matching material per renderer is removed and
 * destroyed, and the state deactivates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;



public class ShaderStateMez : ShaderStateMultiPass {

	public float mezReturnTime	= 2.0f;	// Return to normal time
	public float speed			= 1.0f;
	public float rate			= 1.0f;
	public float minValue		= 0.5f;

	private List<Material> lstMaterial = new List<Material>();
	private List<Renderer> lstRenderer = new List<Renderer>();

	// Use this for initialization
	void Awake () {

		state			= ShaderManager.State.Normal;
		multiPassState	= ShaderManager.MultiPassState.Mez;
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
		base.UpdateProperties (f, timeOver);

		if (timeOver)
		{
			// Release material
			for (int i = 0; i < lstRenderer.Count; ++i)
			{
				Renderer renderer = lstRenderer[i];

				List<Material> lstMat = renderer.materials.ToList<Material>();
				for (int j = 0; j < lstMat.Count; ++j)
				{
					Material material = lstMat[j];
					// Removal accepts either shader name, while Apply's reuse check looks only for
					// CharacterDamageAdd. The break removes at most one material per renderer.
					if (lstMat[j].shader.name == "ATM/CharacterDamageAdd" ||
					    lstMat[j].shader.name == "ATM/CharacterMez")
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

		if (multiPassState == ShaderManager.MultiPassState.MezRestore)
		{
			for (int i = 0; i < lstMaterial.Count; ++i)
			{
				if (lstMaterial[i] != null)
				{					
					// With f = 0.25, this writes 0.75. Lerp clamps, so f = 1 or beyond writes 0.
					lstMaterial[i].SetFloat("_RestoreRate", Mathf.Lerp(1f, 0f, f));
				}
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

		updateTime  = mezReturnTime;
		updateTimer = false;

		lstMaterial.Clear();
		lstRenderer.Clear();

		for (int i = 0; i < renderers.Length; ++i)
		{
			Renderer renderer = renderers[i];

			bool alreadyHave = false;
			for (int j = 0; j < renderer.materials.Length; ++j)
			{
				Material material = renderer.materials[j];
				// A reused material keeps its current settings. Rate, speed, minValue and the
				// restore rate of 1 are set only on new copies.
				if (material.shader.name == "ATM/CharacterDamageAdd")
				{
					lstMaterial.Add (material);
					alreadyHave = true;
					break;
				}
			}
				
			// Add material
			if (!alreadyHave)
			{
				Material material = Instantiate<Material>(multiPassMaterial);
				material.SetFloat("_DamageRate", rate);
				material.SetFloat("_Speed", speed);
				material.SetFloat("_MinValue", minValue);
				material.SetFloat("_RestoreRate", 1f);

				lstMaterial.Add(material);
	
				List<Material> lstMat = renderer.materials.ToList<Material>();
				lstMat.Add(material);
				renderer.materials = lstMat.ToArray<Material>();
			}

			lstRenderer.Add(renderer);
		}
	}	

	/// <summary>
	/// Restore shader.
	/// </summary>
	public override void Restore(bool force = false)
	{
		base.Restore(force);

		// A forced restore skips the MezRestore phase and runs only the base handling.
		if (!force)
		{
			updateTimer = true;
			multiPassState	= ShaderManager.MultiPassState.MezRestore;
		}
	}
}
