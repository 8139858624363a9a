/// <summary>
/// Speech bubble styles: Normal, Shout and Monolog, then Unknown as 3.
/// </summary>
public enum SpeechBubbleType
{
	Normal,
	Shout,
	Monolog,
	Unknown
}
