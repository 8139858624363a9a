/*
 * Makes a unit's character materials semi-transparent and then fades them back. Apply records four
 * lighting properties per material, swaps in characterAlphaBlend and sets override values. Restore
 * starts the base timer, during which UpdateProperties blends alpha and those properties back. At
 * the end it writes the recorded values, sets the shader from ShaderManager and deactivates the
 * state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShaderStateAlphaBlend : ShaderStateSinglePass
{

    public Shader characterAlphaBlend = null;
    public float alpha = 0.5f;
    public float alphaBlendReturnTime = 2.0f;

    public float specularExp = 1.0f;
    public float lightprobeIntensity = 1.0f;
    public Color rimColor = new Color(77.0f / 255.0f, 77.0f / 255.0f, 77.0f / 255.0f, 0.0f);
    public float rimPower = 6.0f;

    /// <summary>
    /// These four lists run parallel to lstMaterial: index i holds the values material i had before
    /// Apply overrode them.
    /// </summary>
    List<float> oldSpecularExp = new List<float>();
    List<float> oldLightprobeIntensity = new List<float>();
    List<Color> oldRimColor = new List<Color>();
    List<float> oldRimPower = new List<float>();

    List<Material> lstMaterial = new List<Material>();

    void Awake()
    {
        state = ShaderManager.State.AlphaBlend; 
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void UpdateProperties(float f, bool timeOver)
    {
        base.UpdateProperties(f, timeOver);
        if (timeOver)
        {
            for (int i = 0; i < lstMaterial.Count; i++)
            {
                if (lstMaterial[i] != null)
                {
                    float m1 = oldSpecularExp[i];
                    float v1 = oldLightprobeIntensity[i];
                    Color c = oldRimColor[i];
                    float v2 = oldRimPower[i];

                    lstMaterial[i].SetFloat("_SpecularExp", m1);
                    lstMaterial[i].SetFloat("_LightProbeIntensity", v1);
                    lstMaterial[i].SetColor("_RimColor", c);
                    lstMaterial[i].SetFloat("_RimPower", v2);
                }
                // The shader set here is ShaderManager's characterShader, not the one Apply
                // replaced.
                if (lstMaterial[i] != null)
                    lstMaterial[i].shader = ISingletonWithPrefab<ShaderManager>.Instance.characterShader;
            }

            // Deactive removes this state from its owner's list and disables its object, which
            // ends the effect.
            Deactive();
        }
        else
        {
            // Blending runs only after Restore has set AlphaBlendRestore; Apply leaves updateTimer
            // off, so nothing changes until then.
            if (state == ShaderManager.State.AlphaBlendRestore)
            {
                for (int i = 0; i < lstMaterial.Count; i++)
                {
                    if (lstMaterial[i] != null)
                    {
                        // Example: alpha 0.5 at f = 0.5 gives an _Alpha of 0.75, halfway back to
                        // opaque.
                        lstMaterial[i].SetFloat("_Alpha", Mathf.Lerp(alpha, 1.0f, f));

                        float m1 = oldSpecularExp[i];
                        float v1 = oldLightprobeIntensity[i];
                        Color c = oldRimColor[i];
                        float v2 = oldRimPower[i];

                        lstMaterial[i].SetFloat("_SpecularExp", Mathf.Lerp(specularExp, m1, f));
                        lstMaterial[i].SetFloat("_LightProbeIntensity", Mathf.Lerp(lightprobeIntensity, v1, f));
                        lstMaterial[i].SetColor("_RimColor", Color.Lerp(rimColor, c, f));
                        lstMaterial[i].SetFloat("_RimPower", Mathf.Lerp(rimPower, v2, f));
                    }
                }
            }
        }
    }

    public override void Apply(Renderer[] renderers, GameObject go)
    {
        if (go == null)
        {
            return; 
        }
        base.Apply(renderers, go);

        updateTime = alphaBlendReturnTime;
        updateTimer = false;
        lstMaterial.Clear();

        oldSpecularExp.Clear();
        oldLightprobeIntensity.Clear();
        oldRimColor.Clear();
        oldRimPower.Clear();

        for (int i = 0; i < renderers.Length; i++)
        {
            Renderer r = renderers[i];

            // Only the first material of each renderer is examined; taking the min with 1 also
            // covers renderers that have no materials.
            for (int j = 0, count = Mathf.Min(r.materials.Length, 1); j < count; j++)
            {
                Material m = r.materials[j];
                // Any shader whose name contains Character qualifies, so a material is added to
                // all five lists at once or to none of them.
                if (m.shader.name.Contains("Character"))
                {
                    float m1 = m.GetFloat("_SpecularExp");
                    float v1 = m.GetFloat("_LightProbeIntensity");
                    Color c = m.GetColor("_RimColor");
                    float v2 = m.GetFloat("_RimPower");

                    oldSpecularExp.Add(m1);
                    oldLightprobeIntensity.Add(v1);
                    oldRimColor.Add(c);
                    oldRimPower.Add(v2);

                    m.shader = characterAlphaBlend;
                    m.SetFloat("_Alpha", alpha);

                    lstMaterial.Add(m);

                    m.SetFloat("_SpecularExp", specularExp);
                    m.SetFloat("_LightProbeIntensity", lightprobeIntensity);
                    m.SetColor("_RimColor", rimColor);
                    m.SetFloat("_RimPower", rimPower);
                }
            }
        }
    }

    public override void Restore(bool force = false)
    {
        base.Restore(force);
        // A forced restore has already finished and deactivated through the base call, so the
        // timer is started only for a normal restore.
        if (!force)
        {
            updateTimer = true;
            state = ShaderManager.State.AlphaBlendRestore;
        }
    }
}
