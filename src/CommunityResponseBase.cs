/*
 * Fills a read-only record from a string-keyed dictionary: Initialize reads seven keys through
 * GetValue into private-set properties and then calls the AfterInitialize hook. CommunityId is an
 * int while the record's own Id is a string, so the two go through different GetValue conversions.
 */
namespace Lorderix
{
public class CommunityResponseBase: Entity
{
    public CommunityResponseBase()
    {
    }
    public int CommunityId
    {
        get;
        private set;
    }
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
    public string UserId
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
    /// <summary>
    /// UpdatedAt is the only timestamp read; this record has no creation time.
    /// </summary>
    public System.DateTime UpdatedAt
    {
        get;
        private set;
    }
    public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
        CommunityId = dictionary.GetValue<int>("community_id");
        Id = dictionary.GetValue<string>("id");
        OrderNum = dictionary.GetValue<int>("order_num");
        UserId = dictionary.GetValue<string>("user_id");
        StampId = dictionary.GetValue<int>("stamp_id");
        RemoveTypeId = dictionary.GetValue<int>("remove_type_id");
        UpdatedAt = dictionary.GetValue<System.DateTime>("updated_at");
        // Called last with the unchanged dictionary; the base version is empty.
        AfterInitialize(dictionary);
    }
    virtual protected void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
    }
    /// <summary>
    /// Same keys as the literals in Initialize; keep both in step.
    /// </summary>
    protected static class ValueKey
    {
        public const string CommunityId = "community_id";
        public const string Id = "id";
        public const string OrderNum = "order_num";
        public const string UserId = "user_id";
        public const string StampId = "stamp_id";
        public const string RemoveTypeId = "remove_type_id";
        public const string UpdatedAt = "updated_at";
    }
}
}
