/*
 * Fills a read-only record from a string-keyed dictionary: Initialize reads nine keys through
 * GetValue into private-set properties and then calls the AfterInitialize hook with the same
 * dictionary. It mixes a float, ints, strings, a nested dictionary and two DateTime values, so
 * each key relies on GetValue converting to a different type.
 */
namespace Lorderix
{
public class EventRaidMissionBase: Entity
{
    public EventRaidMissionBase()
    {
    }
    public int Id
    {
        get;
        private set;
    }
    public string Type
    {
        get;
        private set;
    }
    /// <summary>
    /// Stored as a float exactly as converted; this class does not check that it lies in any range
    /// or use it to draw a random result.
    /// </summary>
    public float EncounterProbability
    {
        get;
        private set;
    }
    /// <summary>
    /// A count of seconds kept as an int; no TimeSpan is built from it here.
    /// </summary>
    public int DurationSeconds
    {
        get;
        private set;
    }
    public int RewardCardGroup
    {
        get;
        private set;
    }
    /// <summary>
    /// The "display_message_map" entry kept as an untyped nested dictionary.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, object> DisplayMessageMapBase
    {
        get;
        private set;
    }
    public string RewardPtSuffix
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
        Type = dictionary.GetValue<string>("type");
        EncounterProbability = dictionary.GetValue<float>("encounter_probability");
        DurationSeconds = dictionary.GetValue<int>("duration_seconds");
        RewardCardGroup = dictionary.GetValue<int>("reward_card_group");
        DisplayMessageMapBase = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>("display_message_map");
        RewardPtSuffix = dictionary.GetValue<string>("reward_pt_suffix");
        CreatedAt = dictionary.GetValue<System.DateTime>("created_at");
        UpdatedAt = dictionary.GetValue<System.DateTime>("updated_at");
        // Runs last, with all nine properties set.
        AfterInitialize(dictionary);
    }
    virtual protected void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
    }
    protected static class ValueKey
    {
        public const string Id = "id";
        public const string Type = "type";
        public const string EncounterProbability = "encounter_probability";
        public const string DurationSeconds = "duration_seconds";
        public const string RewardCardGroup = "reward_card_group";
        public const string DisplayMessageMap = "display_message_map";
        public const string RewardPtSuffix = "reward_pt_suffix";
        public const string CreatedAt = "created_at";
        public const string UpdatedAt = "updated_at";
    }
}
}
