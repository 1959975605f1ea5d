/*
 * Fills a read-only record from a string-keyed dictionary: Initialize reads seven keys, five of
 * them DateTime, through GetValue into private-set properties, then calls the AfterInitialize hook
 * with the same dictionary.
 */
namespace Lorderix
{
public class EventBase: Entity
{
    /// <summary>
    /// Leaves every DateTime at default(DateTime) and Id at 0 until Initialize is called.
    /// </summary>
    public EventBase()
    {
    }
    public int Id
    {
        get;
        private set;
    }
    public int StoryChapterId
    {
        get;
        private set;
    }
    /// <summary>
    /// BeganAt, EndedAt and RewardEndedAt are stored as read; this class does not check their order
    /// or compare them with the current time.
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
        StoryChapterId = dictionary.GetValue<int>("story_chapter_id");
        BeganAt = dictionary.GetValue<System.DateTime>("began_at");
        EndedAt = dictionary.GetValue<System.DateTime>("ended_at");
        RewardEndedAt = dictionary.GetValue<System.DateTime>("reward_ended_at");
        CreatedAt = dictionary.GetValue<System.DateTime>("created_at");
        UpdatedAt = dictionary.GetValue<System.DateTime>("updated_at");
        // Runs after every timestamp is set, so an override can compare them.
        AfterInitialize(dictionary);
    }
    virtual protected void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
    }
    /// <summary>
    /// Mirrors the literals in Initialize, which does not read these constants; both lists must
    /// match.
    /// </summary>
    protected static class ValueKey
    {
        public const string Id = "id";
        public const string StoryChapterId = "story_chapter_id";
        public const string BeganAt = "began_at";
        public const string EndedAt = "ended_at";
        public const string RewardEndedAt = "reward_ended_at";
        public const string CreatedAt = "created_at";
        public const string UpdatedAt = "updated_at";
    }
}
}
