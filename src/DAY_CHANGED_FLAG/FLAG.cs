using UnityEngine;

namespace DAY_CHANGED_FLAG
{
    /// <summary>
    /// Zero means the day has not changed, which is also the default value of this enum.
    /// </summary>
    public enum FLAG : int
	{
		DAY_NO_CHANGED = 0,		// No Day changed
		DAY_CHANGED,			// Day Changed
	};
}
