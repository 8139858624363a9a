/// <summary>
/// Unity component that stores one per-object strength value, starting at 1.
/// </summary>
public class LightIntensity : UnityEngine.MonoBehaviour {

	public float strength = 1;
}
