/*
 * Serializable settings for a main-actor effect: type, strength, fade frame, brightness and an
 * all-layer flag.
 */
using System;

[Serializable]
public struct MainActorEffectInfo
{
	public MainActorEffect.MainActorEffectType mainActorEffectType;

	public float maxStrength;

	public float fadeFrame;

	public float brightness;

	public bool allLayer;
}
