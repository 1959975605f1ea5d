/*
 * Parses an item list with the user's holdings of those items, the most of each item the user may
 * use, the usable credit amounts and a credit description. Item objects are the keys of both maps.
 * Holdings are matched by ItemId, and the amount map's id-string keys are resolved back to the
 * item objects.
 */
using System.Collections.Generic;
using Lorderix.Structures;
using System.Linq;

namespace Lorderix.API.Items
{
	public sealed class GetBpHealItemsResponse : ServerResponse
	{
        public Dictionary<Item, UserItem> ItemMap { get; private set; }
        public Dictionary<Item, int> ItemMaxUsableAmountMap { get; private set; }
        public List<int> UsableCreditAmounts { get; private set; }
        public string CreditDescription { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            var items = Entity.ConvertToList<Item>(dictionary.GetValue(ValueKey.Items));
            var userItems = Entity.ConvertToList<UserItem>(dictionary.GetValue(ValueKey.UserItems));
            // Find returns the default value when the user holds none of an item, so such an entry
            // has no UserItem. The underscore parameter here is the item.
            ItemMap = items.ToDictionary(a => a, _ => userItems.Find(userItem => userItem.ItemId == _.Id));
            // Example: key "5" with value 3 maps the item whose Id is 5 to 3. An id that is absent
            // from items gives Find's default as the key.
            ItemMaxUsableAmountMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.ItemMaxUsableAmountMap)
                .ToDictionary(a =>
                {
                    var itemId = System.Convert.ToInt32(a.Key);
                    return items.Find(item => item.Id == itemId);
                }, a => System.Convert.ToInt32(a.Value));
            UsableCreditAmounts = dictionary.GetList<int>(ValueKey.UsableCreditAmounts);
            CreditDescription = dictionary.GetValue<string>(ValueKey.CreditDescription);
        }

        private static class ValueKey
        {
            public const string Items = "items";
            public const string UserItems = "user_items";
            public const string ItemMaxUsableAmountMap = "item_max_usable_amount_map";
            public const string UsableCreditAmounts = "usable_credit_amounts";
            public const string CreditDescription = "credit_description";
        }
    }
}
