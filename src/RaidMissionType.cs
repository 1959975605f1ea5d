namespace Lorderix
{
    /// <summary>
    /// Kind of raid mission, cast from the raid mission's type id.
    /// </summary>
    public enum RaidMissionType
    {
        Normal = 1,
        Large = 2,
        Emergency = 3,
    }
}
