/*
 * Plain data record for one content entry: its type, id, reserve flag and scene name.
 */
using TypeCONTENTS;

public class OpenContents
{
	public CONTENTS type;

	public int id;

	public bool isReserve;

	public string eventScene = string.Empty;
}
