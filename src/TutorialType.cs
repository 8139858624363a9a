/// <summary>
/// Tutorial kinds: None as 0 and FirstTutorial as 1.
/// </summary>
public enum TutorialType
{
	None,
	FirstTutorial
}
