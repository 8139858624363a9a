/*
 * Publishes cloud-shadow settings as global shader state while enabled, and clears the keyword and
 * the texture when disabled.
 */
using UnityEngine;

public class CloudShadow : MonoBehaviour
{
    public Texture2D shadowTex;

    public float cloudScale0 = 1f;
    public Vector2 cloudSpeed0 = new Vector2(1, 0);
    public Color cloudColor0 = Color.gray;

    public float cloudScale1 = 1f;
    public Vector2 cloudSpeed1 = new Vector2(1, 0);
    public Color cloudColor1 = Color.gray;

    void OnEnable()
    {
        Shader.EnableKeyword("CLOUD_SHADOW");
        Shader.SetGlobalTexture("_CloudShadow", shadowTex);

        // Values are pushed only here, so edits made while the component is enabled take effect at
        // the next enable.
        SetST();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDisable()
    {
        Shader.DisableKeyword("CLOUD_SHADOW");

        Shader.SetGlobalTexture("_CloudShadow", (Texture)null);
    }

    void SetST()
    {
        Shader.SetGlobalTexture("_CloudShadow", shadowTex);
        // Each vector packs the scale into x, leaves y at 0 and puts the scroll speed into z and
        // w.
        Vector4 st0 = new Vector4(cloudScale0, 0, cloudSpeed0.x, cloudSpeed0.y);
        Vector4 st1 = new Vector4(cloudScale1, 0, cloudSpeed1.x, cloudSpeed1.y);
        Shader.SetGlobalVector("_Cloud0_ST", st0);
        Shader.SetGlobalVector("_Cloud1_ST", st1);
        Shader.SetGlobalColor("_Cloud0_Color", cloudColor0);
        Shader.SetGlobalColor("_Cloud1_Color", cloudColor1);
        // The transform's local-to-world matrix serves as the cloud projection and is read only at
        // enable time.
        Matrix4x4 viewProj = transform.localToWorldMatrix;
        Shader.SetGlobalMatrix("_Cloud_ViewProj", viewProj);
    }
}
