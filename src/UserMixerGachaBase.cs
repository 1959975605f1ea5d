/*
 * Base for a user's mixer gacha record for one rarity. Initialize reads the user id, rare type id,
 * amounts and timestamps, then calls AfterInitialize so that subclasses can read extra keys from
 * the same dictionary.
 */
namespace Lorderix
{
    public class UserMixerGachaBase : Entity
    {
        /// <summary>
        /// Protected, so that subclasses can reuse these key names.
        /// </summary>
        protected static class ValueKey
        {
            public const string UserId = "user_id";
            public const string RareTypeId = "rare_type_id";
            public const string TotalAmount = "total_amount";
            public const string ConsumedAmount = "consumed_amount";
            public const string UpdatedAt = "updated_at";
            public const string CreatedAt = "created_at";
        }

        public string UserId { get; private set; }
        public int RareTypeId { get; private set; }
        public int TotalAmount { get; private set; }
        /// <summary>
        /// Both amounts are kept as sent; no remaining amount is derived here.
        /// </summary>
        public int ConsumedAmount { get; private set; }
        public System.DateTime UpdatedAt { get; private set; }
        public System.DateTime CreatedAt { get; private set; }

        public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            UserId = dictionary.GetValue<string>(ValueKey.UserId);
            RareTypeId = dictionary.GetValue<int>(ValueKey.RareTypeId);
            TotalAmount = dictionary.GetValue<int>(ValueKey.TotalAmount);
            ConsumedAmount = dictionary.GetValue<int>(ValueKey.ConsumedAmount);
            UpdatedAt = dictionary.GetValue<System.DateTime>(ValueKey.UpdatedAt);
            CreatedAt = dictionary.GetValue<System.DateTime>(ValueKey.CreatedAt);

            // Called last, after every property here is set, so an override can use them. Because
            // the setters are private, a subclass cannot reassign them.
            AfterInitialize(dictionary);
        }

        protected virtual void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
        }
    }
}
