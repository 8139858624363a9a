using UnityEngine;

/// <summary>
/// One effect prefab loaded for a cinematic (CinematicWithPlayMaker keeps them by name). Each Play
/// takes an instance from the spawn pool, either linked to a node (and moving with it) or set at a
/// place; Stop puts the last instance back. effectTransform is that last instance.
/// </summary>
public class Effect
{
	public Transform prefab;

	/// <summary>
	/// Linked effects are parented to the node they play on; the others only start there.
	/// </summary>
	public bool isLink = true;
	public Vector3 linkOffset = Vector3.zero;

	public Transform effectTransform { get; private set; }

	/// <summary>
	/// True when any particle system of the prefab loops, so the effect runs until Stop.
	/// </summary>
	public bool IsLoop()
	{
		if (prefab == null)
		{
			return false;
		}

		ParticleSystem[] systems = prefab.GetComponentsInChildren<ParticleSystem>(true);
		for (int i = 0; i < systems.Length; ++i)
		{
			if (systems[i].loop)
			{
				return true;
			}
		}
		return false;
	}

	public Transform Play(Transform _link, bool _isPlaySound = true)
	{
		if (prefab == null || _link == null)
		{
			return null;
		}

		if (isLink)
		{
			Spawn(_link.position + _link.rotation * linkOffset, _link.rotation * prefab.rotation, _isPlaySound);
			effectTransform.parent = _link;
		}
		else
		{
			Spawn(_link.position + linkOffset, prefab.rotation, _isPlaySound);
		}
		return effectTransform;
	}

	public Transform Play(Vector3 _position, bool _isPlaySound = true)
	{
		if (prefab == null)
		{
			return null;
		}

		Spawn(_position + linkOffset, prefab.rotation, _isPlaySound);
		return effectTransform;
	}

	public void Stop()
	{
		if (effectTransform != null)
		{
			SpawnPool.Disable(effectTransform.gameObject);
		}
		effectTransform = null;
	}

	private void Spawn(Vector3 _position, Quaternion _rotation, bool _isPlaySound)
	{
		Vector3 scale = prefab.localScale;
		GameObject fx = SpawnPool.Spawn(prefab.gameObject, _position, _rotation);
		fx.transform.localScale = scale;

		AudioSource[] sources = fx.GetComponentsInChildren<AudioSource>(true);
		for (int i = 0; i < sources.Length; ++i)
		{
			sources[i].mute = !_isPlaySound;
		}

		fx.SetActive(true);
		effectTransform = fx.transform;
	}
}
