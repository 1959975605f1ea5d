/*
 * Base for a user's present. Initialize copies its ids, message, update time and content map, then
 * hands the same dictionary to AfterInitialize for subclass fields.
 */
namespace Lorderix
{
    public class UserPresentBase : Entity
    {
        protected static class ValueKey
        {
            public const string UserId = "user_id";
            public const string Id = "id";
            public const string ContentMap = "content_map";
            public const string Message = "message";
            public const string UpdatedAt = "updated_at";
        }

        public string UserId { get; private set; }
        public string Id { get; private set; }
        /// <summary>
        /// The content map is kept as the raw untyped dictionary read under content_map; this class
        /// does no conversion on it.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> ContentMapBase { get; private set; }
        public string Message { get; private set; }
        public System.DateTime UpdatedAt { get; private set; }

        public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            UserId = dictionary.GetValue<string>(ValueKey.UserId);
            Id = dictionary.GetValue<string>(ValueKey.Id);
            ContentMapBase = dictionary.GetValue<System.Collections.Generic.Dictionary<string, object>>(ValueKey.ContentMap);
            Message = dictionary.GetValue<string>(ValueKey.Message);
            UpdatedAt = dictionary.GetValue<System.DateTime>(ValueKey.UpdatedAt);

            // Runs after all the fields above are set, so an override may read them.
            AfterInitialize(dictionary);
        }

        protected virtual void AfterInitialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
        }
    }
}
