/*
 * Fills a read-only record from a string-keyed dictionary: Initialize reads six keys into
 * private-set properties, using GetList for the "content_maps" entry and GetValue for the rest,
 * then calls the AfterInitialize hook.
 */
namespace Lorderix
{
public class EventChapterRankingRewardBase: Entity
{
    public EventChapterRankingRewardBase()
    {
    }
    public int Id
    {
        get;
        private set;
    }
    public int ChapterId
    {
        get;
        private set;
    }
    /// <summary>
    /// A single int bound read from "max_rank"; this class does no rank comparison with it.
    /// </summary>
    public int MaxRank
    {
        get;
        private set;
    }
    /// <summary>
    /// An untyped list of objects; the class does not convert or inspect its items.
    /// </summary>
    public System.Collections.Generic.List<object> ContentMapsBase
    {
        get;
        private set;
    }
    public System.DateTime CreatedAt
    {
        get;
        private set;
    }
    public System.DateTime UpdatedAt
    {
        get;
        private set;
    }
    public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
        Id = dictionary.GetValue<int>("id");
        ChapterId = dictionary.GetValue<int>("chapter_id");
        MaxRank = dictionary.GetValue<int>("max_rank");
        ContentMapsBase = dictionary.GetList<object>("content_maps");
        CreatedAt = dictionary.GetValue<System.DateTime>("created_at");
        UpdatedAt = dictionary.GetValue<System.DateTime>("updated_at");
        // Called after all six properties are assigned.
        AfterInitialize(dictionary);
    }
    virtual protected void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
    }
    protected static class ValueKey
    {
        public const string Id = "id";
        public const string ChapterId = "chapter_id";
        public const string MaxRank = "max_rank";
        public const string ContentMaps = "content_maps";
        public const string CreatedAt = "created_at";
        public const string UpdatedAt = "updated_at";
    }
}
}
