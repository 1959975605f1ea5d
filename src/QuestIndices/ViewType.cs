namespace Lorderix.QuestIndices
{
    /// <summary>
    /// Which view the quest index screen opens on; stored as the int "view_type_id", which reads 0 when absent.
    /// </summary>
    public enum ViewType
    {
        QuestList = 0,
        StageList = 1,
        DeckList = 2,
    }
}
