/*
 * Fills a read-only record from a string-keyed dictionary: Initialize reads seven keys through
 * GetValue into private-set properties and then calls the AfterInitialize hook with the same
 * dictionary. The "content_map" entry is kept as an untyped nested dictionary.
 */
namespace Lorderix
{
public class EventAchievedScoreRewardBase: Entity
{
    public EventAchievedScoreRewardBase()
    {
    }
    public int Id
    {
        get;
        private set;
    }
    public int EventId
    {
        get;
        private set;
    }
    public int ScorePt
    {
        get;
        private set;
    }
    /// <summary>
    /// Read as a plain int; no score arithmetic with ScorePt happens in this class.
    /// </summary>
    public int RepeatIntervalScorePt
    {
        get;
        private set;
    }
    /// <summary>
    /// Holds the nested dictionary as read, with no conversion of its values here.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, object> ContentMapBase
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
        EventId = dictionary.GetValue<int>("event_id");
        ScorePt = dictionary.GetValue<int>("score_pt");
        RepeatIntervalScorePt = dictionary.GetValue<int>("repeat_interval_score_pt");
        ContentMapBase = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>("content_map");
        CreatedAt = dictionary.GetValue<System.DateTime>("created_at");
        UpdatedAt = dictionary.GetValue<System.DateTime>("updated_at");
        AfterInitialize(dictionary);
    }
    virtual protected void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
    }
    protected static class ValueKey
    {
        public const string Id = "id";
        public const string EventId = "event_id";
        public const string ScorePt = "score_pt";
        public const string RepeatIntervalScorePt = "repeat_interval_score_pt";
        /// <summary>
        /// The constant is named ContentMapBase but its value is "content_map", the same literal
        /// Initialize reads.
        /// </summary>
        public const string ContentMapBase = "content_map";
        public const string CreatedAt = "created_at";
        public const string UpdatedAt = "updated_at";
    }
}
}
