/*
 * Holds the shader states attached to an owning unit and lets callers check for or remove them by
 * instance, State or MultiPassState. Removing by state releases each match's resources and removes
 * every match. ReleaseShaderState asks the ShaderManager singleton to force-restore the owner
 * unless it reports shutting down.
 */
using UnityEngine;
using System.Collections.Generic;


public class ShaderStateList : MonoBehaviour {

	public UnitBase owner;
	public List<ShaderState> lstShaderState;

	// Use this for initialization
	void Awake () {

		// The list is created here, replacing any value assigned before Awake.
		lstShaderState = new List<ShaderState>();
	}

	/// <summary>
	/// Remove shader if shader has aasigned.
	/// </summary>
	public void RemoveShaderState (ShaderState ss)
	{
		// This removes at most one entry and, unlike the state overloads, does not call
		// ReleaseResource.
		for (int i = 0; i < lstShaderState.Count; ++i)
		{
			if (lstShaderState[i] == ss)
			{
				lstShaderState.Remove(ss);
				break;
			}
		}
	}

	/// <summary>
	/// Remove shader if shader has aasigned.
	/// </summary>
	public void RemoveShaderState (ShaderManager.State state)
	{
		// Iterating backwards keeps RemoveAt from skipping the entry after a removed one.
		for (int i = lstShaderState.Count-1; i >= 0; --i)
		{
			if (lstShaderState[i].GetState() == state)
			{
				lstShaderState[i].ReleaseResource();

				lstShaderState.RemoveAt(i);
			}
		}
	}

	public void RemoveShaderState (ShaderManager.MultiPassState state)
	{
		for (int i = lstShaderState.Count-1; i >= 0; --i)
		{
			if (lstShaderState[i].GetMultiState() == state)
			{
				lstShaderState[i].ReleaseResource();

				lstShaderState.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Release the shader state.
	/// </summary>
	public void ReleaseShaderState()
	{
		// The call is skipped while ShaderManager reports shutting down.
		if (!ISingletonWithPrefab<ShaderManager>.isShuttingDown)
		{
			ISingletonWithPrefab<ShaderManager>.Instance.RestoreState(owner, true);
		}
	}

	public bool HasState (ShaderManager.State _s)
	{
		// Returns on the first entry whose State matches.
		for (int i = 0; i < lstShaderState.Count; ++i)
		{
			ShaderState ss = lstShaderState[i];
			if (ss.GetState() == _s)
				return true;
		}

		return false;
	}

	public bool HasState (ShaderManager.MultiPassState _s)
	{
		for (int i = 0; i < lstShaderState.Count; ++i)
		{
			ShaderState ss = lstShaderState[i];
			if (ss.GetMultiState() == _s)
				return true;
		}

		return false;
	}
}
