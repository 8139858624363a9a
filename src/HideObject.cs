/*
 * Raises or lowers a clip height on every material of this object and its children when any
 * collider enters or leaves its trigger. The height moves at 20 units per second between 0 and 20.
 * Start gathers the materials once, and Update writes to them only while a move is in progress.
 */
using UnityEngine;
using System.Collections.Generic;

public class HideObject : MonoBehaviour {

	public enum HideState
	{
		None,
		Up,
		Down,
	}

	private HideState hideState = HideState.None;
	private List<Material> lstMaterial = new List<Material>();

	private float minHeight = 0f;
	private float maxHeight = 20f;

	private float currHeight = 0f;
	private float speed = 20f; // 1초에 20미터 상승

	public GameObject player;

	// Use this for initialization
	void Start () {
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		for(int ii = 0; ii < renderers.Length; ++ii)
		{
			Renderer obj = renderers[ii];
			for (int jj = 0; jj < obj.materials.Length; jj++)
			{
				// Reading materials yields per-renderer instances, so the values set later affect
				// only these renderers.
				Material mat = obj.materials[jj];
				lstMaterial.Add(mat);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {

		switch(hideState)
		{
		case HideState.Up:
			{
				currHeight += Time.deltaTime * speed;
				// The move ends once the limit is passed, and the clamp below puts the height
				// exactly on the limit.
				if(currHeight > maxHeight)
				{
					hideState = HideState.None;
				}

				currHeight = Mathf.Min(maxHeight, currHeight);

				for(int ii = 0; ii < lstMaterial.Count; ++ii)
				{
					Material mat = lstMaterial[ii];
					mat.SetFloat("_ClipHeight", currHeight);
					// _Clip maps the height onto 0 to 0.5, e.g. a height of 10 gives 10 / 40 =
					// 0.25.
					mat.SetFloat("_Clip", currHeight / (maxHeight*2)); //legacy
				}
			}
			break;
		case HideState.Down:
			{
				currHeight -= Time.deltaTime * speed;
				if(currHeight < minHeight)
				{
					hideState = HideState.None;
				}

				currHeight = Mathf.Max(minHeight, currHeight);

				for(int ii = 0; ii < lstMaterial.Count; ++ii)
				{
					Material mat = lstMaterial[ii];
					mat.SetFloat("_ClipHeight", currHeight);
					mat.SetFloat("_Clip", currHeight / (maxHeight*2)); //legacy
				}
			}
			break;
		}
	}

	/// <summary>
	/// Lets other code start or stop a move; the next trigger event overrides it.
	/// </summary>
	public void SetState(HideState hs)
	{
		hideState = hs;
	}

	void OnTriggerEnter(Collider other) {
		hideState = HideState.Up;
	}

	void OnTriggerExit(Collider other)
	{
		hideState = HideState.Down;
	}
}
