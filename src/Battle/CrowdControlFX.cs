using UnityEngine;

/// <summary>
/// The look of one buff or crowd control effect, kept on its effect prefab: the effects played on
/// the unit while it lasts and when it ends, and the shader state or stand-in model it puts on the
/// unit. CrowdControlFXManager keeps one per effect name.
/// </summary>
public class CrowdControlFX : MonoBehaviour
{
	public UnitEffect[] ccEffects = new UnitEffect[0];		// played when the effect lands and on each turn tick
	public UnitEffect[] ccLastEffects = new UnitEffect[0];	// played when the effect runs out
	public GameObject changeShader;							// shader state prefab put on the unit
	public GameObject changeModel;							// model the unit turns into
}
