using UnityEngine;


/// <summary>
/// Anim에서 바로 사용해서 material값을 줄 수 있다.
/// </summary>
[ExecuteInEditMode()]
public class LightProbeIntensity : MonoBehaviour
{
    public float min;
    public float max = 10.0f;

    void Start()
    {
        Shader.SetGlobalFloat("_LightProbeMin", min);
        Shader.SetGlobalFloat("_LightProbeMax", max);
    }

    void OnEnable()
    {
        Shader.SetGlobalFloat("_LightProbeMin", min);
        Shader.SetGlobalFloat("_LightProbeMax", max);
    }

    /// <summary>
    /// In edit mode and in play the globals are pushed every frame, so changes in the inspector or
    /// an animation show at once.
    /// </summary>
    void Update()
    {
        Shader.SetGlobalFloat("_LightProbeMin", min);
        Shader.SetGlobalFloat("_LightProbeMax", max);
    }
}
