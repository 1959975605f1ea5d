/*
 * Parses an item list with the user's holdings of those items and the most of each item the user
 * may use. Item objects are the keys of both maps: holdings are matched by ItemId and id-string
 * keys are resolved to items.
 */
using System.Collections.Generic;
using Lorderix.Structures;
using System.Linq;

namespace Lorderix.API.Items
{
	public sealed class GetCardLimitBreakItemsResponse : ServerResponse
	{
        public Dictionary<Item, UserItem> ItemMap { get; private set; }
        public Dictionary<Item, int> ItemMaxUsableAmountMap { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            var items = Entity.ConvertToList<Item>(dictionary.GetValue(ValueKey.Items));
            var userItems = Entity.ConvertToList<UserItem>(dictionary.GetValue(ValueKey.UserItems));
            // An item the user holds none of maps to Find's default, not a UserItem.
            ItemMap = items.ToDictionary(a => a, _ => userItems.Find(userItem => userItem.ItemId == _.Id));
            // Key "5" with value 3 maps the item whose Id is 5 to 3. An id missing from items
            // yields Find's default as the key.
            ItemMaxUsableAmountMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.ItemMaxUsableAmountMap)
                .ToDictionary(a =>
                {
                    var itemId = System.Convert.ToInt32(a.Key);
                    return items.Find(item => item.Id == itemId);
                }, a => System.Convert.ToInt32(a.Value));
        }

        private static class ValueKey
        {
            public const string Items = "items";
            public const string UserItems = "user_items";
            public const string ItemMaxUsableAmountMap = "item_max_usable_amount_map";
        }
    }
}
