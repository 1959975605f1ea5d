namespace Lorderix
{
    /// <summary>
    /// Removal state of a posted talk response, from its remove_type_id; any other value than
    /// None means the response was removed.
    /// </summary>
    public enum ContentStatus
    {
        None = 0,
    }
}
