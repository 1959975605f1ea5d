namespace Lorderix
{
    /// <summary>
    /// State of a user's raid mission, cast from its "status".
    /// </summary>
    public enum RaidMissionStatus
    {
        Completed = 1,
    }
}
