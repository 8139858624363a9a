// Stand-in for FX Maker (effect tool kit): NsEffectManager.RunReplayEffect, which starts an effect
// object over — it is switched on and each particle system in it plays again from the start (old
// particles cleared first when asked).
using UnityEngine;

public class NsEffectManager
{
	public static void RunReplayEffect(GameObject root, bool bClearOldParticle)
	{
		if (root == null) return;
		root.SetActive(true);
		foreach (ParticleSystem ps in root.GetComponentsInChildren<ParticleSystem>(true))
		{
			if (bClearOldParticle) ps.Clear();
			ps.Play();
		}
	}
}
