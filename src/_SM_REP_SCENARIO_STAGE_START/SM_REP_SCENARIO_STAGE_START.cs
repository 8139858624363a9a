namespace _SM_REP_SCENARIO_STAGE_START
{
    /// <summary>
    /// Stage start result codes from zero; OK is zero, NEED_KEY six, UNKNOWN_ERROR seven.
    /// </summary>
    public enum SM_REP_SCENARIO_STAGE_START
    {
        OK,
        NOT_HERO_COUNT,
        SCENARIOINDEX_ERROR,
        STAGE_REWARD_ITEM_ERROR,
        TDB_DATA_ERROR,
        REVISE_HERO_DECK_ERROR,
        NEED_KEY,
        /// <summary>
        /// Adding members before this would renumber it.
        /// </summary>
        UNKNOWN_ERROR
    }
}
