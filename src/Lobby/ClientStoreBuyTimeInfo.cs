/// <summary>
/// The client's copy of one bought store item that lasts for a period: when the period ends.
/// </summary>
public class ClientStoreBuyTimeInfo
{
	public TimeRecord m_leftTime;
}
