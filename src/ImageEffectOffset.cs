/*
 * Full-screen image effect that blits the camera image through the Hidden/ImageEffectOffset shader
 * with bilinear sampling. The material is built once in Start, and the static support flag is a
 * query for callers that this component does not check.
 */
using UnityEngine;

public class ImageEffectOffset : MonoBehaviour
{
    // SupportCheck

    public static bool  support
    {
        get { return SystemInfo.supportsImageEffects; }
    }

    Shader  shader_;

    Material    material_;

    void Start ()
    {
        shader_ = Shader.Find( "Hidden/ImageEffectOffset" );

        if ( material_ == null )
        {
            material_ = new Material( shader_ );
        }
    }

    void OnRenderImage( RenderTexture source , RenderTexture destination )
    {
        source.filterMode = FilterMode.Bilinear;

        Graphics.Blit( source , destination , material_ );
    }
}
