/*
 * Runs a two-phase effect. First it switches character materials to multiplyDiffuse and ramps
 * "_ChangeTime" over changeTime seconds. Then it swaps them to characterStoneDissolveDir and
 * sweeps "_DissolveStart" down from above the unit's "Link_Top" node to the model's y for the rest
 * of duration. currentShader tracks the phase. UpdateProperties ignores f and computes progress
 * within the phase from currTime. The second phase reads renderers from the unit's renderNodesAll,
 * not from the array given to Apply.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class ShaderStateDissolveStoneDir : ShaderStateSinglePass {

	public Shader multiplyDiffuse;
	public Shader characterStoneDissolveDir;
	public Texture multiplyMap;
	public Vector2 dissolveUpMapScale;
	public float dissolveUpLine;
	public float duration;
	public Color deathColor;

	// editor
	public float changeTime = 2.0f;

	private GameObject model;
	private Vector3 topPosition;

	private enum ShaderType
	{
		Multiply = 0,
		Dissolve,
		Max,
	};
	private ShaderType currentShader;

	private List<Material> lstMaterial = new List<Material>();


	// Use this for initialization
	void Awake () {

		state = ShaderManager.State.DissolveStoneUp;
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
		// The incoming f is not used; each branch derives its own 0..1 progress.
		float dissolvePercent = 0f;
		switch (currentShader)
		{
		case ShaderType.Multiply:
			{
				// With changeTime = 2 and currTime = 1, the progress is 0.5. It stays clamped at 1
				// after that.
				dissolvePercent = Mathf.Clamp(currTime / changeTime, 0.0f, 1.0f);

				UpdatePropertiesMultiply(dissolvePercent, timeOver);

				// The switch happens on the first update past changeTime. That frame still writes
				// multiply progress 1 before the shaders change.
				if (currTime > changeTime)
				{
					ApplyDissolve();
				}
			}
			break;

		case ShaderType.Dissolve:
			{
				// With duration = 5, changeTime = 2 and currTime = 3.5, the progress is 1.5 / 3 =
				// 0.5.
				dissolvePercent = Mathf.Clamp((currTime-changeTime) / (updateTime-changeTime), 0.0f, 1.0f);

				UpdatePropertiesDissolve(dissolvePercent, timeOver);
			}
			break;
		}
	}

	private void UpdatePropertiesMultiply (float f, bool timeOver)
	{
		// The base receives the progress within the current phase, not the original f.
		base.UpdateProperties (f, timeOver);

		for (int i = 0; i < lstMaterial.Count; ++i)
		{
			if (lstMaterial[i] != null)
			{
				lstMaterial[i].SetFloat("_ChangeTime", f);
			}
		}
	}

	private void UpdatePropertiesDissolve (float f, bool timeOver)
	{
		base.UpdateProperties (f, timeOver);

		if (model == null)
			return;
		
		Vector3 position = model.transform.position;

		for (int i = 0; i < lstMaterial.Count; ++i)
		{
			if (lstMaterial[i] != null)
			{
				// The start sweeps from the top plus the line width down to the model's current y.
				// With top y = 2, line = 0.5, model y = 0 and f = 0.5, it is 1.25.
				lstMaterial[i].SetFloat("_DissolveStart", Mathf.Lerp(topPosition.y + dissolveUpLine, position.y, f));
				lstMaterial[i].SetColor("_DeathColor", deathColor);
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

		// The object must carry a UnitBase with a model. If no "Link_Top" node is found, the
		// method returns before base.Apply and nothing changes.
		UnitBase unit = go.GetComponent<UnitBase>();
		Transform linkNode = ClientGameDefine.GetLinkNodePosition( unit.model.gameObject, "Link_Top" );
		if( linkNode == null )
			return;

		// The top height is captured once here. Only the model's y is reread during updates.
		topPosition = linkNode.position;

		base.Apply (renderers, go);

		updateTime 		= duration;
		updateTimer 	= true;
		// Each Apply restarts at the multiply phase.
		currentShader = ShaderType.Multiply;

		ApplyMultiply(renderers, go);
	}

	private void ApplyMultiply (Renderer[] renderers, GameObject gameObject)
	{
		model = gameObject;		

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

					material.shader = multiplyDiffuse;
					
					material.SetTexture("_MainTex", mainTex);
					material.SetTexture("_MultiplyTex", multiplyMap);
					material.SetTextureScale("_MultiplyTex", dissolveUpMapScale);

					lstMaterial.Add (material);
				}
			}
		}
	}

	/// <summary>
	/// Called once from UpdateProperties when the first phase ends. It rebuilds lstMaterial, and a
	/// material converts only if its current shader name, which after the first phase is
	/// multiplyDiffuse's, contains "Character".
	/// </summary>
	private void ApplyDissolve ()
	{
		UnitBase unit = model.GetComponent<UnitBase>();
		currentShader = ShaderType.Dissolve;

		lstMaterial.Clear();
		for (int i = 0; i < unit.model.renderNodesAll.Length; ++i)
		{
			Renderer renderer = unit.model.renderNodesAll[i];

			int len = Mathf.Min (renderer.materials.Length, 1);

			// can only change character's material
			for (int j = 0; j < len; ++j)
			{
				Material material = renderer.materials[j];

				if (material.shader.name.Contains("Character") == true)
				{
					Texture mainTex = material.mainTexture;

					material.shader = characterStoneDissolveDir;
					
					material.SetTexture("_MainTex", mainTex);
					material.SetTexture("_MultiplyTex", multiplyMap);
					material.SetTextureScale("_MultiplyTex", dissolveUpMapScale);

					material.SetFloat("_DissolveLine", dissolveUpLine);
					// The initial start equals the phase's value at progress 0.
					material.SetFloat("_DissolveStart", topPosition.y + dissolveUpLine);

					material.SetColor("_DeathColor", deathColor);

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

		// Resets to the first phase, and only materials from the current phase get characterShader
		// back.
		currentShader = ShaderType.Multiply;
		for (int i = 0; i < lstMaterial.Count; ++i)
		{
			if (lstMaterial[i] != null)
				lstMaterial[i].shader = ISingletonWithPrefab<ShaderManager>.Instance.characterShader;
		}

		Deactive();
	}
}
