/*
 * Animates shadow offsets on the renderer's materials that use the shader named in
 * unsingShaderName. Start collects the matching materials. Update advances a timer that ignores
 * time scaling and runs four curves forward, then backward, in alternating passes. Each frame it
 * writes two vectors to every collected material, pairing curve values with the fixed element and
 * power fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class UVAnimator : MonoBehaviour
{
    public float duration_ = 1.0f;
	public bool inverseAni_= false;
	public float shadowElement_ = 4.0f;
	public float shadowAniPower_= 0.02f;
    public float innerShadowElement_ = 4;
    public float innerShadowAniPower_ = 2;
    public AnimationCurve U1_;
    public AnimationCurve V1_;
    public AnimationCurve U2_;
    public AnimationCurve V2_;

    List<Material> materials_;
    float currTime_;
    bool sign_ = true;
	string unsingShaderName = "ATM/EnvLandShadow";

	void Start()
	{
        if(materials_ == null)
        {
            materials_ = new List<Material>();
        }
        else
        {
            materials_.Clear();
        }

        MeshRenderer ren = gameObject.GetComponent<MeshRenderer>();
        if(ren == null)
        {
            return;
        }

        // Only materials whose shader name matches are kept. With none, or without a MeshRenderer,
        // Update changes nothing.
        for (int iter = 0; iter < ren.materials.Length; ++iter)
        {
			if(ren.materials[iter].shader.name == unsingShaderName)
			{
            	materials_.Add(ren.materials[iter]);
			}
        }

        currTime_ = 0.0f;
    }

    void Update()
    {
        // Skipping a zero time scale avoids dividing by zero below, so the animation freezes while
        // the game is paused.
        if (Time.timeScale <= 0f)
        {
            return;
        }
        // Dividing by the time scale undoes the scaling. For example, 0.01 seconds of deltaTime at
        // scale 0.5 adds 0.02.
        currTime_ += Time.deltaTime / Time.timeScale;
        // Past duration the timer restarts and the direction flips, so with duration 1 each curve
        // runs 0 to 1 in one second, then 1 to 0 in the next.
        if (currTime_ > duration_)
        {
            currTime_ = 0.0f;
            sign_ = !sign_;
        }

        float u1;
		float v1;
		float u2;
		float v2;
        for (int iter = 0; iter < materials_.Count; ++iter)
        {
            if (sign_)
            {
                u1 = U1_.Evaluate(currTime_/duration_);
                v1 = V1_.Evaluate(currTime_/duration_);
                u2 = U2_.Evaluate(currTime_/duration_);
                v2 = V2_.Evaluate(currTime_/duration_);
            }
            else
            {
                u1 = U1_.Evaluate(1.0f - currTime_/duration_);
                v1 = V1_.Evaluate(1.0f - currTime_/duration_);
                u2 = U2_.Evaluate(1.0f - currTime_/duration_);
                v2 = V2_.Evaluate(1.0f - currTime_/duration_);
            }
			// x and y come from the curves, and z and w from the fixed element and power fields.
			materials_[iter].SetVector("_ShadowAni", new Vector4(u1, v1, shadowElement_, shadowAniPower_));
			materials_[iter].SetVector("_InnerShadowAni", new Vector4(u2, v2, innerShadowElement_, innerShadowAniPower_));
        }
    }
}
