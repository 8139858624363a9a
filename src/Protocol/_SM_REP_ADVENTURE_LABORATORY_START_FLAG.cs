namespace _SM_REP_ADVENTURE_LABORATORY_START_FLAG
{
	/// <summary>
	/// sbyte result of SM_REP_ADVENTURE_LABORATORY_START; LaboratoryManager takes 0 as success.
	/// </summary>
	public enum SM_REP_ADVENTURE_LABORATORY_START
	{
		OK,
		INVALID_SLOT,
		NOT_ENOUGH_CURRENCY,
		UNKNOWN_ERROR
	}
}
