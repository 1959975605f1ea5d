/*
 * Fills a read-only record from a string-keyed dictionary: Initialize reads eight keys through
 * GetValue, in declaration order, into private-set properties and then calls the AfterInitialize
 * hook with the same dictionary. Until Initialize runs, each property holds its type default.
 */
namespace Lorderix
{
public class CommunityBase: Entity
{
    public CommunityBase()
    {
    }
    public int Id
    {
        get;
        private set;
    }
    public string Title
    {
        get;
        private set;
    }
    public int TypeId
    {
        get;
        private set;
    }
    public int CharacterId
    {
        get;
        private set;
    }
    /// <summary>
    /// A stored count read from "response_count"; this class does not recompute it from any list of
    /// responses.
    /// </summary>
    public int ResponseCount
    {
        get;
        private set;
    }
    public string Description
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
        Title = dictionary.GetValue<string>("title");
        TypeId = dictionary.GetValue<int>("type_id");
        CharacterId = dictionary.GetValue<int>("character_id");
        ResponseCount = dictionary.GetValue<int>("response_count");
        Description = dictionary.GetValue<string>("description");
        CreatedAt = dictionary.GetValue<System.DateTime>("created_at");
        UpdatedAt = dictionary.GetValue<System.DateTime>("updated_at");
        // Runs after all eight assignments, so an override can rely on them.
        AfterInitialize(dictionary);
    }
    virtual protected void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
    }
    /// <summary>
    /// Initialize reads the literal strings, not these constants, so a change here must be repeated
    /// there.
    /// </summary>
    protected static class ValueKey
    {
        public const string Id = "id";
        public const string Title = "title";
        public const string TypeId = "type_id";
        public const string CharacterId = "character_id";
        public const string ResponseCount = "response_count";
        public const string Description = "description";
        public const string CreatedAt = "created_at";
        public const string UpdatedAt = "updated_at";
    }
}
}
