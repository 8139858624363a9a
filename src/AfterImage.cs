/*
 * Leaves a fading trail of frozen copies behind an animated object. Once StartAfterImage runs, a
 * coroutine clones the object every interval, strips the clone to a posed mesh with alpha-shaded
 * materials and stores it in a fixed-size ring buffer. Update fades each stored clone by age and
 * destroys it with its materials after imageCount * interval seconds, or sooner if the full buffer
 * displaces it. DestroyThis stops spawning and removes the component once the last clone has
 * faded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AfterImage : MonoBehaviour
{
    public enum AfterImageType
    {
        STATIC = 1,
        SKINNED = 2,
        STATIC_AND_SKINNED = 4,
    }

    /// <summary>
    /// ani doubles as the handle to the clone's GameObject; materials are the clone's own instances
    /// and are destroyed together with it.
    /// </summary>
    public class AfterImageInfo
    {
        public string stateName;
        public float time;
        public float alpha;
        public float lifeTime;
        public Animation ani;
        public Material[] materials;
    }

    /// <summary>
    /// Sets both the buffer size and, multiplied by interval, the clone lifetime: with the
    /// defaults, 7 * 0.02 = 0.14 seconds.
    /// </summary>
    public int imageCount = 7;
    private RingBuffer<AfterImageInfo> imageQueue;
    public float interval = 0.02f;
    private Animation ani;
    public float alpha = 1f;

    private bool delete;

    // Use this for initialization
    void Start()
    {
        ani = GetComponent<Animation>();
        imageQueue = new RingBuffer<AfterImageInfo>(imageCount);
    }

    public void StartAfterImage(AfterImageType aiType)
    {
        // Started by name so that DestroyThis can stop it by the same name.
        StartCoroutine("MakeAfterImage", aiType);
    }

    void Update()
    {
        // Visits each slot once, starting just before the write position and wrapping with the
        // modulo; entries are handled independently, so the order does not change the result.
        for (int i = 0; i < imageQueue.Count; i++)
        {
            int oldPos = imageQueue.GetPosition() - 1;
            AfterImageInfo ai = imageQueue[(oldPos + i) % imageQueue.Count];
            // Unity reports destroyed objects as null, so empty slots and clones that are already
            // destroyed are skipped.
            if (ai != null && ai.ani != null)
            {

                ai.lifeTime += Time.deltaTime;
                if (ai.lifeTime > imageCount * (interval))
                {
                    Destroy(ai.ani.gameObject);
                    foreach (Material mat in ai.materials) { Destroy(mat); }
                }
                else
                {
                    // Linear fade: with the defaults, a clone aged 0.07 seconds gets 1 - 0.07 /
                    // 0.14 = 0.5, which is then scaled by the component-wide alpha.
                    ai.alpha = 1 - Mathf.Min(1, ai.lifeTime / (imageCount * (interval)));
                    foreach (Material mat in ai.materials)
                    {
                        mat.SetFloat("_Alpha", ai.alpha * alpha);
                    }
                }
            }
        }

        if (delete)
        {
            StartCoroutine(Delete());
        }
    }

    IEnumerator MakeAfterImage(AfterImageType aiType)
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);

            AfterImageInfo aii = CreateClone(aiType);
            AfterImageInfo aiiOld = imageQueue.AddAndGetOld(aii);
            // A clone pushed out of the full buffer is destroyed at once instead of fading out.
            if (aiiOld != null && aiiOld.ani != null)
            {
                Destroy(aiiOld.ani.gameObject);
                foreach (Material mat in aiiOld.materials) { Destroy(mat); }
            }
        }
    }

    IEnumerator Delete()
    {
        // Waits out the newest clone's full lifetime plus a 0.1 second margin; only this component
        // is removed, not its GameObject.
        yield return new WaitForSeconds(imageCount * interval + 0.1f);

        Destroy(this);
    }

    public void DestroyThis()
    {
        StopCoroutine("MakeAfterImage");
        delete = true;
    }

    private AfterImageInfo CreateClone(AfterImageType aiType)
    {
        AfterImageInfo aInfo = new AfterImageInfo();

        // Only the first state with nonzero weight is used; if none is playing, ani and materials
        // stay null, and Update and MakeAfterImage skip such entries.
        foreach (AnimationState state in ani)
        {
            if (state.weight > 0)
            {
                aInfo.stateName = state.name;
                aInfo.alpha = 1;
                aInfo.time = state.time;
                aInfo.lifeTime = 0;

                GameObject go = Instantiate(gameObject) as GameObject;
                aInfo.ani = go.GetComponent<Animation>();
                go.transform.position = gameObject.transform.position;
                go.transform.rotation = gameObject.transform.rotation;
                go.transform.localScale = gameObject.transform.localScale;

                // The copy also carries this component; removing every root component except
                // Transform, Animation and CapsuleCollider keeps the clone from starting its own
                // trail.
                Component[] comps = go.GetComponents<Component>();
                foreach (var c in comps)
                {
                    if (c.GetType() != typeof(Transform) && c.GetType() != typeof(Animation) && c.GetType() != typeof(CapsuleCollider))
                    {
                        Destroy(c);
                    }
                }

                // With its Animation disabled, the clone holds the pose it was copied in.
                aInfo.ani.enabled = false;
                aInfo.ani[aInfo.stateName].enabled = false;

                aInfo.materials = GetMaterials(go, aiType);

                Camera[] cams = go.GetComponentsInChildren<Camera>();
                foreach (Camera cam in cams)
                {
                    Destroy(cam.gameObject);
                }

                Light[] lights = go.GetComponentsInChildren<Light>();
                foreach (Light light in lights)
                {
                    Destroy(light.gameObject);
                }
                break;
            }
        }

        return aInfo;
    }

    private Material[] GetMaterials(GameObject go, AfterImageType aiType)
    {
        Renderer[] rends = null;

        ParticleSystem[] pss = go.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in pss)
        {
            Destroy(ps.gameObject);
        }
        ParticleRenderer[] prs =  go.GetComponentsInChildren<ParticleRenderer>();
        foreach (ParticleRenderer pr in prs)
        {
            Destroy(pr.gameObject);
        }
        switch (aiType)
        {
            case AfterImageType.STATIC:
                rends = go.GetComponentsInChildren<MeshRenderer>();
                Renderer[] rends2 = go.GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (Renderer rend in rends2)
                {
                    Destroy(rend);
                }
                break;
            case AfterImageType.SKINNED:
                rends = go.GetComponentsInChildren<SkinnedMeshRenderer>();
                Renderer[] rends3 = go.GetComponentsInChildren<MeshRenderer>();
                foreach (Renderer rend in rends3)
                {
                    Destroy(rend);
                }
                break;
            case AfterImageType.STATIC_AND_SKINNED:
                rends = go.GetComponentsInChildren<SkinnedMeshRenderer>();
                Renderer[] rends4 = go.GetComponentsInChildren<MeshRenderer>();
                rends = rends.Union(rends4).ToArray();
                break;
        }

        List<Material> mats = new List<Material>();
        foreach (Renderer rend in rends)
        {
            rend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            rend.receiveShadows = false;
            List<Material> materialRemoved = new List<Material>();
            // Reading materials returns this renderer's own instances, so swapping shaders on them
            // or destroying them leaves the source object's materials untouched.
            foreach (Material mat in rend.materials)
            {
                // Only materials on the named character shader survive, switched to the alpha
                // shader whose _Alpha Update drives; all other materials are destroyed.
                if (mat.shader.name == "ATM/Character")
                {
                    mat.shader = ShaderManager.Instance.characterAlpha;
                    materialRemoved.Add(mat);
                }
                else
                {
                    Destroy(mat);
                }
            }
            rend.materials = materialRemoved.ToArray();
            // A renderer left with no material loses its whole GameObject, children included.
            if (rend.materials.Length == 0)
            {
                Destroy(rend.gameObject);
            }
            mats.AddRange(materialRemoved);
        }

        return mats.ToArray();
    }
}
