/*
 * Clones Unity objects through one shared component. For effects, it adds extra components to the
 * clone based on the shader names and tags of its renderers' materials. The short overload places
 * the copy at the origin with no rotation and forwards to the full one. Once the application quit
 * callback has run, no clone is made and null is returned.
 */
using UnityEngine;

public class SafeInstantiater : ISingletonDontDestroy<SafeInstantiater>
{
    public enum InstantiateType
    {
        None,
        Hero,
        Monster,
        Unit,
        Effect,
        UI,
        Sound,
        Max,
    }

    public Object SafeInstantiate(Object original, InstantiateType objectType = InstantiateType.None)
    {
        // Only this overload checks for a null original.
        if (original == null)
        {
            return null;
        }

        return SafeInstantiate(original, Vector3.zero, Quaternion.identity, objectType);
    }

    public Object SafeInstantiate(Object original, Vector3 pos, Quaternion rot, InstantiateType objectType = InstantiateType.None)
    {
        if (ISingletonDontDestroy<SafeInstantiater>.isShuttingDown)
        {
            return null;
        }

        var ret = Instantiate(original, pos, rot);
        if (objectType == InstantiateType.Effect)
        {
            GameObject retObj = null;
            // Instantiate returns the same type it was given, so a Transform original yields a
            // Transform; any other result is cast to GameObject.
            if (ret.GetType() == typeof(Transform))
            {
                Transform retTrans = (Transform)ret;
                retObj = retTrans.gameObject;
            }
            else
            {
                retObj = (GameObject)ret;
            }

            var cachedRenderer = retObj.GetComponentsInChildren<Renderer>();
            // Each flag lets its component be added at most once per clone, however many renderers
            // or materials match.
            bool hasBloomCounter = false;
            bool hasRefractionCounter = false;
            bool hasRainDropChecker = false;
            for (int i = 0; i < cachedRenderer.Length; i++)
            {
                var renderer = cachedRenderer[i];
                foreach (var material in renderer.sharedMaterials)
                {
                    if (material.shader.name == "ATM/ParticleRefraction" && !hasRefractionCounter)
                    {
                        hasRefractionCounter = true;
                        retObj.AddComponent<RefractionCounter>();
                    }
                    else if (material.shader.name == "ATM/ParticleRainDrop" && !hasRainDropChecker)
                    {
                        hasRainDropChecker = true;
                        retObj.AddComponent<RainDropChecker>();
                    }
                    if (!hasBloomCounter)
                    {
                        // The default string comes back when the material lacks the tag, so any
                        // other value adds the bloom component.
                        var val = material.GetTag("BloomEntity", false, "Nothing");
                        if (val != "Nothing")
                        {
                            hasBloomCounter = true;
                            retObj.AddComponent<BloomCounter>();
                        }
                    }
                }
            }
        }

        return ret;
    }

    protected override void OnDestroy()
    {
    }
}
