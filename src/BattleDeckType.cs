namespace Lorderix
{
    /// <summary>
    /// Which deck and power a mission is fought with, cast from deck_type_id; GetPowerType gives the power it uses.
    /// </summary>
    public enum BattleDeckType
    {
        PveOffense = 1,
        PveDefense = 2,
        PveTotal = 3,
        PvpOffense = 4,
        PvpDefense = 5,
        PvpTotal = 6,
    }
}
