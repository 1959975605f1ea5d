namespace Lorderix.Cards
{
    /// <summary>
    /// Card rarity, cast from the server's rare_type_id; members rise in rarity, so rarities compare with &lt; and &gt;=.
    /// </summary>
    public enum RareType
    {
        N = 1,
        R = 2,
        HR = 3,
        SR = 4,
        UR = 5,
        MR = 6,
    }
}
