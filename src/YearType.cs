namespace Lorderix
{
    /// <summary>
    /// School year, cast from year_type_id. YearTypeExtentions.ToLabel prints the number, so First..Third are 1..3.
    /// </summary>
    public enum YearType
    {
        All = 0,
        First = 1,
        Second = 2,
        Third = 3,
        Enemy = 4,
    }
}
