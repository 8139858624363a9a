/// <summary>
/// Input sources for the orthographic skill camera: start, current, input, self or target.
/// </summary>
public enum SkillCameraOrthoInputType
{
	START,
	CURRENT,
	INPUT,
	SELF,
	TARGET
}
