namespace Lorderix
{
    /// <summary>
    /// Sort order; stored as an int in the preferences (DefaultSortStatus).
    /// </summary>
    public enum OrderType
    {
        Asc = 0,
        Desc = 1,
    }
}
