/*
 * Adds a frozen pass to every given renderer: a copy of multiPassMaterial with "_Displacement" set
 * to frozenScale, or an existing "ATM/CharacterFrozen" material reused. Apply leaves updateTimer
 * false. Calling Restore without force sets updateTimer and switches multiPassState to
 * FrozenRestore, after which UpdateProperties lerps the displacement from frozenScale to 0. When
 * time is over, the pass is stripped from each recorded renderer and destroyed, and the state
 * deactivates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class ShaderStateFrozen : ShaderStateMultiPass {

	public float frozenReturnTime	= 2.0f;	// return to normal time
	public float frozenScale					= 2.0f;

	private List<Material> lstMaterial = new List<Material>();
	private List<Renderer> lstRenderer = new List<Renderer>();


	// Use this for initialization
	void Awake () {

		state			= ShaderManager.State.Normal;
		multiPassState	= ShaderManager.MultiPassState.Frozen;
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
					// Only the first frozen material per renderer is removed.
					if (lstMat[j].shader.name == "ATM/CharacterFrozen")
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

		// Displacement is animated only in the restore phase. Until then, the value set in Apply
		// stays. With frozenScale = 2 and f = 0.25, it writes 1.5.
		if (multiPassState == ShaderManager.MultiPassState.FrozenRestore)
		{
			for (int i = 0; i < lstMaterial.Count; ++i)
			{
				if (lstMaterial[i] != null)
				{				
					lstMaterial[i].SetFloat("_Displacement", Mathf.Lerp(frozenScale, 0f, f));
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

		updateTime  = frozenReturnTime;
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
				// An existing frozen material is reused, so repeated Apply calls do not stack
				// copies.
				if (material.shader.name == "ATM/CharacterFrozen")
				{
					lstMaterial.Add (material);
					alreadyHave = true;
					break;
				}
			}

			if (!alreadyHave)
			{
				Material material = Instantiate<Material>(multiPassMaterial);
				// Only new copies get frozenScale. A reused material keeps its current
				// displacement.
				material.SetFloat("_Displacement", frozenScale);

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

		// A forced restore does not enter the restore phase here; only the base handling runs.
		if (!force)
		{
			updateTimer = true;
			multiPassState	= ShaderManager.MultiPassState.FrozenRestore;
		}
	}	
}
