/// <summary>
/// A date and time as the server's records carry it (laboratory end time, quest update time,
/// end of a store period): six 16-bit fields of local wall-clock time.
/// </summary>
public struct TimeRecord
{
	public short year;
	public short month;
	public short day;
	public short hour;
	public short minute;
	public short second;
}
