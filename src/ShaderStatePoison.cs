/*
 * Runs the poison effect on a unit's character materials. Apply switches the first material of
 * each renderer, when its shader name contains "Character", to characterPoison, sets the poison
 * parameters and remembers those materials. A non-forced Restore starts the base timer and
 * switches to PoisonRestore, during which UpdateProperties lowers _PoisonAmount toward 0. When
 * time runs out, the remembered materials get ShaderManager's characterShader and the state
 * deactivates.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShaderStatePoison : ShaderStateSinglePass
{
	public Shader			characterPoison;
	public Texture			poisonMap;
	public Color			poisonColor;
	[Range(-10.0f, 2.0f)]	public float poisonTextureScale	= 1.0f;
	[Range(-10.0f, 5.0f)]	public float poisonTextureSpeed	= -0.15f;
	[Range(-10.0f, 5.0f)]	public float poisonAmount		= 2f;
	public float poisonReturnTime = 0.5f;
	
	private List<Material> lstMaterial = new List<Material>();
	
	public ShaderStatePoison()
	{
	}
	
	void Awake()
	{
		state = ShaderManager.State.Poison;
	}
	
	protected override void Update()
	{
		base.Update ();
	}
	
	/// <summary>
	/// Mathf.Lerp clamps f to the range 0 to 1. For example, f = 0.5 with poisonAmount 2 sets
	/// _PoisonAmount to 1.
	/// </summary>
	protected override void UpdateProperties(float f, bool timeOver)
	{
		base.UpdateProperties(f, timeOver);
		
		if (timeOver)
		{
			for (int i = 0; i < lstMaterial.Count; ++i)
				if (lstMaterial[i] != null)
					lstMaterial[i].shader = ShaderManager.Instance.characterShader;

			Deactive();
		}
		else
		{
			if (state == ShaderManager.State.PoisonRestore)
			{
				for (int i = 0; i < lstMaterial.Count; ++i)
				{
					if (lstMaterial[i] != null)
						lstMaterial[i].SetFloat("_PoisonAmount", Mathf.Lerp(poisonAmount, 0f, f));
				}
			}
		}
	}
	
	public override void Apply(Renderer[] renderers, GameObject go)
	{
		if (go == null)
			return;

		base.Apply(renderers, go);

		// The fade is timed against poisonReturnTime. updateTimer stays false until a non-forced
		// Restore turns it on.
		updateTime = poisonReturnTime;
		updateTimer = false;
		lstMaterial.Clear();

		for (int i = 0; i < renderers.Length; ++i)
		{
			Renderer renderer = renderers[i];

			// A renderer with no materials gets a count of 0 and is skipped.
			int count = Mathf.Min(renderer.materials.Length, 1); // 캐릭터 쉐이더를 사용하는 renderer의 material은 단 하나 뿐임.
			
			for (int j = 0; j < count; ++j)
			{
				Material material = renderer.materials[j];
				
				// Materials on other shaders are left alone and never added to lstMaterial, so the
				// time-out does not reset them.
				if (material.shader.name.Contains("Character"))
				{
					material.shader = characterPoison;
					
					material.SetTexture("_PoisonTex", poisonMap);
					material.SetColor("_PoisonColor", poisonColor);
					material.SetFloat("_Scale", poisonTextureScale);
					material.SetFloat("_Speed", poisonTextureSpeed);
					material.SetFloat("_PoisonAmount", poisonAmount);
					
					lstMaterial.Add(material);
				}
			}
		}
	}
	
	public override void Restore(bool force = false)
	{
		base.Restore(force);
		
		// A forced restore skips the fade setup, so state stays Poison and the timer stays off.
		if (!force)
		{
			updateTimer = true;
			state = ShaderManager.State.PoisonRestore;
		}
	}
}
