namespace Lorderix
{
    /// <summary>
    /// What an item is used for; passed to ItemUseController as the int "item_use_type_id".
    /// </summary>
    public enum ItemUseType
    {
        HealSt = 1,
        HealBp = 2,
        CardLimitBreak = 3,
        RetryMission = 4,
    }
}
