namespace _SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN_FLAG
{
	/// <summary>
	/// sbyte result of SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN; LaboratoryManager takes 0 as success.
	/// </summary>
	public enum SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN
	{
		OK,
		INVALID_SLOT,
		NOT_ENOUGH_CURRENCY,
		UNKNOWN_ERROR
	}
}
