using UnityEngine;
using System.Collections.Generic;
using System.Linq;



/// <summary>
/// Swaps the character shader for a burn shader; the fade back starts only when Restore is called
/// without force.
/// </summary>
public class ShaderStateBurn : ShaderStateSinglePass {

	public Shader characterBurn;
	public Texture burnMap;			// Burn texture

	[Range(0, 2)]	// Size of the burn trail texture
	public float burnTextureScale	= 0.55f;
	[Range(0, 5)]	// Speed of the burn trial
	public float burnTextureSpeed	= 3.58f;
	[Range(0, 5)]	// Treshold to cut object
	public float burnAmount			= 3.51f;

	// Return to normal
	public float burnReturnTime		= 2.0f;

	private List<Material> lstMaterial = new List<Material>();

	// Use this for initialization
	void Awake () {

		state = ShaderManager.State.Burn;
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
			for (int i = 0; i < lstMaterial.Count; ++i)
			{
				// Ending resets the shader to the manager's character shader rather than whatever
				// shader was there before.
				if (lstMaterial[i] != null)
					lstMaterial[i].shader = ISingletonWithPrefab<ShaderManager>.Instance.characterShader;
			}

			Deactive();
			return;
		}

		// Before Restore the timer is off and the burn stays at full burnAmount.
		if (state == ShaderManager.State.BurnRestore)
		{
			for (int i = 0; i < lstMaterial.Count; ++i)
			{
				if (lstMaterial[i] != null)
				{
					// Fades the burn from burnAmount to 0; with burnAmount 3.51, f of 0.5 gives
					// about 1.76.
					lstMaterial[i].SetFloat("_BurnAmount", Mathf.Lerp(burnAmount, 0f, f));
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

		updateTime  = burnReturnTime;
		// The timer stays stopped until Restore, so the burn holds for as long as the caller
		// wants.
		updateTimer = false;

		lstMaterial.Clear();

		for (int i = 0; i < renderers.Length; ++i)
		{
			Renderer renderer = renderers[i];

			// Only the first material slot is checked, and only when one exists.
			int len = Mathf.Min (renderer.materials.Length, 1);

			// can only change character's material
			for (int j = 0; j < len; ++j)
			{
				Material material = renderer.materials[j];

				if (material.shader.name.Contains("Character") == true)
				{
					material.shader = characterBurn;  
					material.SetTexture("_BurnTex", burnMap);
					material.SetFloat("_Scale", burnTextureScale);
					material.SetFloat("_Speed", burnTextureSpeed);
					material.SetFloat("_BurnAmount", burnAmount);

					lstMaterial.Add(material);
				}
			}
		}
	}

	/// <summary>
	/// Restore shader.
	/// </summary>
	public override void Restore (bool force = false)
	{
		base.Restore(force);

		// A forced restore skips the fade-out and leaves updateTimer as it was.
		if (!force)
		{
			updateTimer = true;
			state = ShaderManager.State.BurnRestore;
		}
	}	
}
