/// <summary>
/// One row of a ranking as the server sends it.
/// </summary>
public class PVPRankInfo
{
	public string szCharName = string.Empty;
}
