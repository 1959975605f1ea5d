namespace Lorderix
{
    /// <summary>
    /// Deck power kind, sent as power_type_id; RecommendDeckView casts its buttons' ints to it.
    /// </summary>
    public enum BattleDeckPowerType
    {
        Offense = 0,
        Defense = 1,
        Total = 2,
    }
}
