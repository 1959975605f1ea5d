/*
 * Holds one record read from a string-keyed dictionary of values. Initialize copies twelve named
 * entries into read-only properties, converting each through GetValue to the property's type, and
 * then passes the same dictionary to the AfterInitialize hook. Objects are made with the empty
 * constructor and filled afterwards, so until Initialize runs every property keeps its type
 * default, such as 0, null or default(DateTime). The nested ValueKey class lists the same key
 * strings.
 */
namespace Lorderix
{
public class CharacterRoomsPlayableVoiceBase: Entity
{
    public CharacterRoomsPlayableVoiceBase()
    {
    }
    public int Id
    {
        get;
        // The setter is private, so only Initialize in this class assigns the value; subclasses
        // can read it but cannot change it.
        private set;
    }
    public int CharacterId
    {
        get;
        private set;
    }
    public string Name
    {
        get;
        private set;
    }
    public string FileName
    {
        get;
        private set;
    }
    public int ConditionTypeId
    {
        get;
        private set;
    }
    public int ConditionValue
    {
        get;
        private set;
    }
    public string Text
    {
        get;
        private set;
    }
    /// <summary>
    /// Kept as the raw nested dictionary read from "motion_map", with no conversion of its entries
    /// in this class.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, object> MotionMapBase
    {
        get;
        private set;
    }
    public int OrderNum
    {
        get;
        private set;
    }
    public string UnlockConditionText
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
        CharacterId = dictionary.GetValue<int>("character_id");
        Name = dictionary.GetValue<string>("name");
        FileName = dictionary.GetValue<string>("file_name");
        ConditionTypeId = dictionary.GetValue<int>("condition_type_id");
        ConditionValue = dictionary.GetValue<int>("condition_value");
        Text = dictionary.GetValue<string>("text");
        MotionMapBase = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>("motion_map");
        OrderNum = dictionary.GetValue<int>("order_num");
        UnlockConditionText = dictionary.GetValue<string>("unlock_condition_text");
        CreatedAt = dictionary.GetValue<System.DateTime>("created_at");
        UpdatedAt = dictionary.GetValue<System.DateTime>("updated_at");
        // Runs last, after every property is assigned, so an override can already read them as
        // well as any extra keys in the dictionary.
        AfterInitialize(dictionary);
    }
    virtual protected void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
    }
    /// <summary>
    /// Initialize uses literal strings rather than these constants, so renaming a key here alone
    /// does not change what is read.
    /// </summary>
    protected static class ValueKey
    {
        public const string Id = "id";
        public const string CharacterId = "character_id";
        public const string Name = "name";
        public const string FileName = "file_name";
        public const string ConditionTypeId = "condition_type_id";
        public const string ConditionValue = "condition_value";
        public const string Text = "text";
        public const string MotionMap = "motion_map";
        public const string OrderNum = "order_num";
        public const string UnlockConditionText = "unlock_condition_text";
        public const string CreatedAt = "created_at";
        public const string UpdatedAt = "updated_at";
    }
}
}
