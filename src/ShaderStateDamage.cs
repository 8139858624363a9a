/*
 * Adds a damage pass to renderers whose shaders are character shaders and drives "_DamageRate"
 * from damageCurve evaluated at progress f. Apply records every renderer. For each one it either
 * reuses an existing "Hidden/ATM/CharacterDamage" material or, when the renderer qualifies,
 * appends a copy of multiPassMaterial. On time over, that material is removed from each recorded
 * renderer and destroyed, and the state deactivates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;



public class ShaderStateDamage : ShaderStateMultiPass {

	public AnimationCurve damageCurve;
	public float damageTime	= 1.0f;	// Return to normal time

	private List<Material> lstMaterial = new List<Material>();
	private List<Renderer> lstRenderer = new List<Renderer>();


	// Use this for initialization
	void Awake () {

		state			= ShaderManager.State.Normal;
		multiPassState	= ShaderManager.MultiPassState.Damage;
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
					// The exact shader name is matched. Only the first damage material per
					// renderer is removed.
					if (lstMat[j].shader.name == "Hidden/ATM/CharacterDamage")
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

		// Change to curve
		float v = damageCurve.Evaluate(f);

		// v comes from the curve, not from f directly. For a linear curve going from 1 at f = 0 to
		// 0 at f = 1, f = 0.25 writes 0.75.
		for (int i = 0; i < lstMaterial.Count; ++i)
		{
			if (lstMaterial[i] != null)
			{
				lstMaterial[i].SetFloat("_DamageRate", v);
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

		updateTime  = damageTime;
		updateTimer = true;

		lstMaterial.Clear();
		lstRenderer.Clear();

		for (int i = 0; i < renderers.Length; ++i)
		{
			Renderer renderer = renderers[i];

			bool alreadyHave	= false;		// Already have material
			bool canDamage		= false;		// Can change material
			// This is a substring test, so "Hidden/ATM/CharacterDamage" also contains
			// "ATM/Character". A renderer already carrying the damage pass therefore counts as
			// able to take damage.
			for (int j = 0; j < renderer.materials.Length; ++j)
			{
				Material material = renderer.materials[j];
				if (material.shader.name.Contains("ATM/Character") == true)
				{
					canDamage= true;
					break;
				}
			}
				
			// Has
			for (int j = 0; j < renderer.materials.Length; ++j)
			{
				Material material = renderer.materials[j];
				// An existing damage material is reused, so repeated Apply calls do not stack
				// copies.
				if (material.shader.name == "Hidden/ATM/CharacterDamage")
				{
					lstMaterial.Add (material);
					alreadyHave = true;
					break;
				}
			}

			// Add material
			if (!alreadyHave && canDamage)
			{
				// Renderers with no character shader get no pass. They are still recorded, and the
				// removal loop simply finds nothing on them.
				Material material = Instantiate<Material>(multiPassMaterial);

				lstMaterial.Add(material);

				List<Material> lstMat = renderer.materials.ToList<Material>();
				lstMat.Add(material);
				renderer.materials = lstMat.ToArray<Material>();
			}

			lstRenderer.Add (renderer);
		}
	}
}
