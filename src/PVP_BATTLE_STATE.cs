//! PVP_BATTLE_STATE
public class PVP_BATTLE_STATE
{
	/// <summary>
	/// States are numbered 0 to 4; SET, value 0, is the default.
	/// </summary>
	public enum FLAG
	{
		SET			= 0,
		PICK_HERO	= 1,
		LOADING		= 2,
		INGAME		= 3,
		END			= 4,
	}
}
