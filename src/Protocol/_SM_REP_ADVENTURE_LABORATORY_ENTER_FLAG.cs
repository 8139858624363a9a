namespace _SM_REP_ADVENTURE_LABORATORY_ENTER_FLAG
{
	/// <summary>
	/// sbyte result of SM_REP_ADVENTURE_LABORATORY_ENTER; LaboratoryManager takes 0 as success.
	/// </summary>
	public enum SM_REP_ADVENTURE_LABORATORY_ENTER
	{
		OK,
		UNKNOWN_ERROR
	}
}
