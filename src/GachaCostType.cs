namespace Lorderix
{
    /// <summary>
    /// What a gacha costs, cast from cost_type_id.
    /// </summary>
    public enum GachaCostType
    {
        Credit = 0,
        Coin = 1,
        // GachaController treats cost_type_id 2 as the tutorial gacha.
        Tutorial = 2,
        Point = 3,
        FreeOne = 4,
    }
}
