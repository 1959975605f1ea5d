namespace Lorderix
{
    /// <summary>
    /// How far a quest stage is cleared, cast from the ints of the stage status maps.
    /// </summary>
    public enum QuestStageClearedStatus
    {
        New = 0,
        Clear = 1,
        Complete = 2,
    }
}
