/*
 * Enables the RainDrop effect on this object only in frames where at least one RainDropCounter
 * called AddCount during Update and quality is HIGH. LateUpdate then zeroes the shared static
 * count for the next frame.
 */
using UnityEngine;

public class RainDropChecker : MonoBehaviour {
	
	public static bool init = false;
	
	RainDrop imageEffect;
	
	void Awake()
	{
		imageEffect = this.gameObject.GetComponent<RainDrop>();
	}
	
	public static int count = 0;
	
	public static void AddCount()
	{
		if(!IsInit())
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
		imageEffect.enabled = count > 0 && ISingletonDontDestroy<OptionManager>.Instance.GetGraphicQuality() == OptionManager.GraphicQuality.HIGH;
		InitCount();
	}
}
