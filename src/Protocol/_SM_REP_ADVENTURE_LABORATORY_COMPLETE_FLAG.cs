namespace _SM_REP_ADVENTURE_LABORATORY_COMPLETE_FLAG
{
	/// <summary>
	/// sbyte result of SM_REP_ADVENTURE_LABORATORY_COMPLETE; LaboratoryManager takes 0 as success.
	/// </summary>
	public enum SM_REP_ADVENTURE_LABORATORY_COMPLETE
	{
		OK,
		INVALID_SLOT,
		INVALID_TIME,
		NOT_ENOUGH_CURRENCY,
		UNKNOWN_ERROR
	}
}
