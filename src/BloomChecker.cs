/*
 * Turns bloom on only in frames where some BloomCounter reported in. Counters raise the shared
 * static count during Update, and LateUpdate, which runs after every Update, reads it, sets the
 * HDRBloom state by graphics quality and resets the count for the next frame.
 */
using UnityEngine;

public class BloomChecker : MonoBehaviour
{
    public static bool init = false;

    public static int count = 0;

    private HDRBloom imageEffect;

    void Awake()
    {
        imageEffect = gameObject.GetComponent<HDRBloom>();
    }

    public static void AddCount()
    {
        if (!IsInit())
        {
            InitCount();
        }

        count++;
    }

    public static void InitCount()
    {
        count = 0;
        init = true;
    }

    public static bool IsInit()
    {
        return init;
    }

    void LateUpdate()
    {
		// When force is set, the counter is skipped and graphics quality alone decides.
		if ( imageEffect.force )
		{
			imageEffect.enabled = ISingletonDontDestroy<OptionManager>.Instance.GetGraphicQuality() >= OptionManager.GraphicQuality.HIGH;
		}
		else if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "TestSkillCameraWithFXMaker")
		{
			imageEffect.enabled = true;
		}
		else
		{
	        imageEffect.enabled = count > 0 && ISingletonDontDestroy<OptionManager>.Instance.GetGraphicQuality() >= OptionManager.GraphicQuality.HIGH;
		}

        InitCount();
    }
}
