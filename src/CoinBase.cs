/*
 * Fills a read-only record from a string-keyed dictionary: Initialize reads ten keys, including a
 * bool and two DateTime values, through GetValue into private-set properties, then hands the same
 * dictionary to the AfterInitialize hook. The empty constructor leaves every property at its type
 * default until Initialize runs.
 */
namespace Lorderix
{
public class CoinBase: Entity
{
    public CoinBase()
    {
    }
    public int Id
    {
        get;
        private set;
    }
    public string Name
    {
        get;
        private set;
    }
    public string Identifier
    {
        get;
        private set;
    }
    /// <summary>
    /// Price and Amount are read independently; this class keeps no relation between them and
    /// derives nothing from either.
    /// </summary>
    public int Price
    {
        get;
        private set;
    }
    public int Amount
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
    /// Stored as read; nothing in this class consults it.
    /// </summary>
    public bool Enable
    {
        get;
        private set;
    }
    public int DeviceTypeId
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
        Name = dictionary.GetValue<string>("name");
        Identifier = dictionary.GetValue<string>("identifier");
        Price = dictionary.GetValue<int>("price");
        Amount = dictionary.GetValue<int>("amount");
        OrderNum = dictionary.GetValue<int>("order_num");
        Enable = dictionary.GetValue<bool>("enable");
        DeviceTypeId = dictionary.GetValue<int>("device_type_id");
        CreatedAt = dictionary.GetValue<System.DateTime>("created_at");
        UpdatedAt = dictionary.GetValue<System.DateTime>("updated_at");
        // Last step, so an override sees all ten properties already set.
        AfterInitialize(dictionary);
    }
    virtual protected void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
    }
    /// <summary>
    /// Mirrors the literal keys used in Initialize, which does not read these constants; a renamed
    /// key must change in both places.
    /// </summary>
    protected static class ValueKey
    {
        public const string Id = "id";
        public const string Name = "name";
        public const string Identifier = "identifier";
        public const string Price = "price";
        public const string Amount = "amount";
        public const string OrderNum = "order_num";
        public const string Enable = "enable";
        public const string DeviceTypeId = "device_type_id";
        public const string CreatedAt = "created_at";
        public const string UpdatedAt = "updated_at";
    }
}
}
