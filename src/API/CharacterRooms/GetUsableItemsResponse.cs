/*
 * Pairs every item in the catalog with the user's holding of it. User items are first indexed by
 * ItemId, and then each item maps to its matching UserItem or to null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorderix.API.CharacterRooms
{
    public sealed class GetUsableItemsResponse : ServerResponse
    {
        public GetUsableItemsResponse() { }

        public Dictionary<Item, UserItem> ItemMap { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            var items = ConvertToList<Item>(dictionary.GetValue(ValueKey.Items));
            // ToDictionary throws ArgumentException if two user items share an ItemId.
            var userItems = ConvertToList<UserItem>(dictionary.GetValue(ValueKey.UserItems)).ToDictionary(a => a.ItemId);

            this.ItemMap = new Dictionary<Item, UserItem>();

            foreach (var item in items)
            {
                UserItem userItem;

                if (userItems.TryGetValue(item.Id, out userItem))
                {
                    this.ItemMap.Add(item, userItem);
                }
                else
                {
                    // Items the user does not hold stay in the map with a null value, so the map
                    // covers the whole catalog and callers must null-check.
                    this.ItemMap.Add(item, null);
                }
            }
        }

        private static class ValueKey
        {
            public const string Items = "items";

            public const string UserItems = "user_items";
        }
    }
}
