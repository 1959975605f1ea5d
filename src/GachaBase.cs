/*
 * Fills a read-only record from a string-keyed dictionary: Initialize reads thirty keys through
 * GetValue or GetList into private-set properties, in declaration order, and then calls the
 * AfterInitialize hook with the same dictionary. Scalar fields become ints, strings, bools and
 * DateTime values, while the list and map fields are kept as untyped List<object> and
 * Dictionary<string, object> without inspecting their contents. The class computes nothing: cost
 * totals, discount windows and counts are all stored as read, so no choice between normal and
 * discount cost and no check against the time windows is made here.
 */
namespace Lorderix
{
public class GachaBase: Entity
{
    /// <summary>
    /// Until Initialize runs, Cost reads 0, Enable false and every DateTime default(DateTime).
    /// </summary>
    public GachaBase()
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
    public string Type
    {
        get;
        private set;
    }
    public string Description
    {
        get;
        private set;
    }
    public string TabName
    {
        get;
        private set;
    }
    public int OrderNum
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
    /// BeganAt and EndedAt are stored as read; nothing here compares them with each other or with
    /// the current time.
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
    /// <summary>
    ///     コスト支払いでの最大同時実行回数
    /// </summary>
    public int MaxMultiExecutableCountByCost
    {
        get;
        private set;
    }
    /// <summary>
    ///     チケットによる最大同時実行回数
    /// </summary>
    public int MaxMultiExecutableCountByTicket
    {
        get;
        private set;
    }
    /// <summary>
    /// An int id read from "cost_type_id"; no lookup of it happens in this class.
    /// </summary>
    public int CostTypeId
    {
        get;
        private set;
    }
    /// <summary>
    ///     ガチャ実行コスト
    /// </summary>
    public int Cost
    {
        get;
        private set;
    }
    /// <summary>
    ///     コスト支払いで最大回数実行する場合の合計コスト
    /// </summary>
    public int TotalCostIfMaxCountExecuting
    {
        // Read from the dictionary rather than computed; with Cost 300 and a maximum count of 10
        // this value need not be 3000, since nothing here ties the two together.
        get;
        private set;
    }
    /// <summary>
    ///     ガチャ割引実行コスト
    /// </summary>
    public int DiscountCost
    {
        get;
        private set;
    }
    /// <summary>
    ///     コスト支払いで最大回数実行する場合の合計割引コスト
    /// </summary>
    public int DiscountTotalCostIfMaxCountExecuting
    {
        // Like the undiscounted total, stored as read with no check that it is at or below
        // TotalCostIfMaxCountExecuting.
        get;
        private set;
    }
    /// <summary>
    ///     ガチャ割引開始日時
    /// </summary>
    public System.DateTime DiscountBeganAt
    {
        get;
        private set;
    }
    /// <summary>
    ///     ガチャ割引終了日時
    /// </summary>
    public System.DateTime DiscountEndedAt
    {
        get;
        private set;
    }
    /// <summary>
    /// Kept as the untyped list from "ball_type_ids"; items are not converted to int here.
    /// </summary>
    public System.Collections.Generic.List<object> BallTypeIdsBase
    {
        get;
        private set;
    }
    /// <summary>
    /// A nested dictionary with string keys, stored without parsing the keys or the probability
    /// values.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, object> RareTypeIdPickupProbabilityMapBase
    {
        get;
        private set;
    }
    /// <summary>
    /// An untyped list whose items are not examined in this class.
    /// </summary>
    public System.Collections.Generic.List<object> PickupConditionIdsBallTypeIdsMapsBase
    {
        get;
        private set;
    }
    /// <summary>
    /// Stored as the raw nested dictionary read from "card_id_rate_map".
    /// </summary>
    public System.Collections.Generic.Dictionary<string, object> CardIdRateMapBase
    {
        get;
        private set;
    }
    /// <summary>
    ///     排出判定回数
    /// </summary>
    public int SamplingCount
    {
        get;
        private set;
    }
    public int ReceiveTypeId
    {
        get;
        private set;
    }
    public System.Collections.Generic.List<object> AdditionalContentMapsBase
    {
        get;
        private set;
    }
    /// <summary>
    /// A second time window, separate from BeganAt and EndedAt and from the discount window, also
    /// stored without checks.
    /// </summary>
    public System.DateTime AdditionalContentsBeganAt
    {
        get;
        private set;
    }
    public System.DateTime AdditionalContentsEndedAt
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
    /// <summary>
    /// Read last of all keys, after UpdatedAt.
    /// </summary>
    public bool HasWebDescription
    {
        get;
        private set;
    }
    /// <summary>
    /// No assignment below reads another property, so the order of the lines matters only in that
    /// AfterInitialize comes last.
    /// </summary>
    public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
        Id = dictionary.GetValue<int>("id");
        Name = dictionary.GetValue<string>("name");
        Type = dictionary.GetValue<string>("type");
        Description = dictionary.GetValue<string>("description");
        TabName = dictionary.GetValue<string>("tab_name");
        OrderNum = dictionary.GetValue<int>("order_num");
        Enable = dictionary.GetValue<bool>("enable");
        BeganAt = dictionary.GetValue<System.DateTime>("began_at");
        EndedAt = dictionary.GetValue<System.DateTime>("ended_at");
        MaxMultiExecutableCountByCost = dictionary.GetValue<int>("max_multi_executable_count_by_cost");
        MaxMultiExecutableCountByTicket = dictionary.GetValue<int>("max_multi_executable_count_by_ticket");
        CostTypeId = dictionary.GetValue<int>("cost_type_id");
        Cost = dictionary.GetValue<int>("cost");
        TotalCostIfMaxCountExecuting = dictionary.GetValue<int>("total_cost_if_max_count_executing");
        DiscountCost = dictionary.GetValue<int>("discount_cost");
        DiscountTotalCostIfMaxCountExecuting = dictionary.GetValue<int>("discount_total_cost_if_max_count_executing");
        DiscountBeganAt = dictionary.GetValue<System.DateTime>("discount_began_at");
        DiscountEndedAt = dictionary.GetValue<System.DateTime>("discount_ended_at");
        // GetList is used for the three list-typed fields, and GetValue with a dictionary type for
        // the two map fields.
        BallTypeIdsBase = dictionary.GetList<object>("ball_type_ids");
        RareTypeIdPickupProbabilityMapBase = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>("rare_type_id_pickup_probability_map");
        PickupConditionIdsBallTypeIdsMapsBase = dictionary.GetList<object>("pickup_condition_ids_ball_type_ids_maps");
        CardIdRateMapBase = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>("card_id_rate_map");
        SamplingCount = dictionary.GetValue<int>("sampling_count");
        ReceiveTypeId = dictionary.GetValue<int>("receive_type_id");
        AdditionalContentMapsBase = dictionary.GetList<object>("additional_content_maps");
        AdditionalContentsBeganAt = dictionary.GetValue<System.DateTime>("additional_contents_began_at");
        AdditionalContentsEndedAt = dictionary.GetValue<System.DateTime>("additional_contents_ended_at");
        CreatedAt = dictionary.GetValue<System.DateTime>("created_at");
        UpdatedAt = dictionary.GetValue<System.DateTime>("updated_at");
        HasWebDescription = dictionary.GetValue<bool>("has_web_description");
        // Called once all thirty properties hold their read values.
        AfterInitialize(dictionary);
    }
    virtual protected void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
    {
    }
    /// <summary>
    /// Thirty constants matching the literals in Initialize, which does not read them; a key
    /// renamed here must be renamed there too.
    /// </summary>
    protected static class ValueKey
    {
        public const string Id = "id";
        public const string Name = "name";
        public const string Type = "type";
        public const string Description = "description";
        public const string TabName = "tab_name";
        public const string OrderNum = "order_num";
        public const string Enable = "enable";
        public const string BeganAt = "began_at";
        public const string EndedAt = "ended_at";
        public const string MaxMultiExecutableCountByCost = "max_multi_executable_count_by_cost";
        public const string MaxMultiExecutableCountByTicket = "max_multi_executable_count_by_ticket";
        public const string CostTypeId = "cost_type_id";
        public const string Cost = "cost";
        public const string TotalCostIfMaxCountExecuting = "total_cost_if_max_count_executing";
        public const string DiscountCost = "discount_cost";
        public const string DiscountTotalCostIfMaxCountExecuting = "discount_total_cost_if_max_count_executing";
        public const string DiscountBeganAt = "discount_began_at";
        public const string DiscountEndedAt = "discount_ended_at";
        public const string BallTypeIds = "ball_type_ids";
        public const string RareTypeIdPickupProbabilityMap = "rare_type_id_pickup_probability_map";
        public const string PickupConditionIdsBallTypeIdsMaps = "pickup_condition_ids_ball_type_ids_maps";
        public const string CardIdRateMap = "card_id_rate_map";
        public const string SamplingCount = "sampling_count";
        public const string ReceiveTypeId = "receive_type_id";
        public const string AdditionalContentMaps = "additional_content_maps";
        public const string AdditionalContentsBeganAt = "additional_contents_began_at";
        public const string AdditionalContentsEndedAt = "additional_contents_ended_at";
        public const string CreatedAt = "created_at";
        public const string UpdatedAt = "updated_at";
        public const string HasWebDescription = "has_web_description";
    }
}
}
