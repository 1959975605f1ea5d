/*
 * Fills a read-only record from a string-keyed dictionary: Initialize reads seven keys through
 * GetValue into private-set properties, then calls the AfterInitialize hook with the same
 * dictionary.
 */
namespace Lorderix
{
public class ChatResponseBase: Entity
{
    public ChatResponseBase()
    {
    }
    public string RoomId
    {
        get;
        private set;
    }
    /// <summary>
    /// Id is typed string here, while OrderNum, StampId and RemoveTypeId go through GetValue as
    /// int.
    /// </summary>
    public string Id
    {
        get;
        private set;
    }
    public int OrderNum
    {
        get;
        private set;
    }
    public string AuthorUserId
    {
        get;
        private set;
    }
    public int StampId
    {
        get;
        private set;
    }
    public int RemoveTypeId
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
        RoomId = dictionary.GetValue<string>("room_id");
        Id = dictionary.GetValue<string>("id");
        OrderNum = dictionary.GetValue<int>("order_num");
        AuthorUserId = dictionary.GetValue<string>("author_user_id");
        StampId = dictionary.GetValue<int>("stamp_id");
        RemoveTypeId = dictionary.GetValue<int>("remove_type_id");
        UpdatedAt = dictionary.GetValue<System.DateTime>("updated_at");
        // Called after all seven properties are set; the base version does nothing, so overriding
        // it is the way to read further keys at load time.
        AfterInitialize(dictionary);
    }
    virtual protected void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
    }
    /// <summary>
    /// These constants repeat the literals in Initialize, which does not read them; both must be
    /// changed together.
    /// </summary>
    protected static class ValueKey
    {
        public const string RoomId = "room_id";
        public const string Id = "id";
        public const string OrderNum = "order_num";
        public const string AuthorUserId = "author_user_id";
        public const string StampId = "stamp_id";
        public const string RemoveTypeId = "remove_type_id";
        public const string UpdatedAt = "updated_at";
    }
}
}
