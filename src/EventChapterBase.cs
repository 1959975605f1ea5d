/*
 * Fills a read-only record from a string-keyed dictionary: Initialize reads seven keys through
 * GetValue into private-set properties, then calls the AfterInitialize hook. It holds the same
 * three time fields as the event record, plus an int EventId read from "event_id".
 */
namespace Lorderix
{
public class EventChapterBase: Entity
{
    public EventChapterBase()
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
    /// <summary>
    /// The three time values are stored without any check of their order or of the current time.
    /// </summary>
    public System.DateTime BeganAt
    {
        get;
        private set;
    }
    public System.DateTime EndedAt
    {
        get;
        private set;
    }
    public System.DateTime RewardEndedAt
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
        BeganAt = dictionary.GetValue<System.DateTime>("began_at");
        EndedAt = dictionary.GetValue<System.DateTime>("ended_at");
        RewardEndedAt = dictionary.GetValue<System.DateTime>("reward_ended_at");
        CreatedAt = dictionary.GetValue<System.DateTime>("created_at");
        UpdatedAt = dictionary.GetValue<System.DateTime>("updated_at");
        // Last step; the base version does nothing.
        AfterInitialize(dictionary);
    }
    virtual protected void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
    }
    /// <summary>
    /// Initialize reads the literal strings, not these constants, so both must change together.
    /// </summary>
    protected static class ValueKey
    {
        public const string Id = "id";
        public const string EventId = "event_id";
        public const string BeganAt = "began_at";
        public const string EndedAt = "ended_at";
        public const string RewardEndedAt = "reward_ended_at";
        public const string CreatedAt = "created_at";
        public const string UpdatedAt = "updated_at";
    }
}
}
