/*
 * Fills a read-only record from a string-keyed dictionary: Initialize reads ten keys through
 * GetValue into private-set properties, including the nested "effect_map" dictionary, and then
 * calls the AfterInitialize hook with the same dictionary. Until Initialize runs, each property
 * holds its type default.
 */
namespace Lorderix
{
public class ItemBase: Entity
{
    public ItemBase()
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
    public string Name
    {
        get;
        private set;
    }
    public string Description
    {
        get;
        private set;
    }
    public int OrderNum
    {
        get;
        private set;
    }
    /// <summary>
    /// Kept as the untyped nested dictionary; the effect values are not parsed or applied in this
    /// class.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, object> EffectMapBase
    {
        get;
        private set;
    }
    public bool Enable
    {
        get;
        private set;
    }
    /// <summary>
    /// Stored as read; nothing here compares it with the current time or with Enable.
    /// </summary>
    public System.DateTime ExpiredAt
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
        Name = dictionary.GetValue<string>("name");
        Description = dictionary.GetValue<string>("description");
        OrderNum = dictionary.GetValue<int>("order_num");
        EffectMapBase = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>("effect_map");
        Enable = dictionary.GetValue<bool>("enable");
        ExpiredAt = dictionary.GetValue<System.DateTime>("expired_at");
        CreatedAt = dictionary.GetValue<System.DateTime>("created_at");
        UpdatedAt = dictionary.GetValue<System.DateTime>("updated_at");
        // Runs after all ten properties are set, so an override can read them together with any
        // extra keys.
        AfterInitialize(dictionary);
    }
    virtual protected void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
    }
    /// <summary>
    /// Initialize reads the literal strings rather than these constants, so a renamed key must
    /// change in both places.
    /// </summary>
    protected static class ValueKey
    {
        public const string Id = "id";
        public const string Type = "type";
        public const string Name = "name";
        public const string Description = "description";
        public const string OrderNum = "order_num";
        public const string EffectMap = "effect_map";
        public const string Enable = "enable";
        public const string ExpiredAt = "expired_at";
        public const string CreatedAt = "created_at";
        public const string UpdatedAt = "updated_at";
    }
}
}
