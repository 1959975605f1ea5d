/*
 * Maps each item to the user's holding of it, indexing the holdings by ItemId first so each lookup
 * is direct.
 */
using Lorderix.Structures;
using System.Collections.Generic;
using System.Linq;
namespace Lorderix.API.Items
{
	public sealed class IndexResponse : ServerResponse
	{
	    public Dictionary<Item, UserItem> ItemMap { get; private set; }

	    private static class ValueKey
	    {
	        public const string UserItems = "user_items";
	        public const string Items = "items";
	    }

	    protected override void AfterInitialize(Dictionary<string, object> dictionary)
	    {
	        // ToDictionary throws if two user items share an ItemId.
	        var userItems = Entity.ConvertToList<UserItem>(dictionary.GetValue(ValueKey.UserItems)).ToDictionary(a => a.ItemId);
	        var items = Entity.ConvertToList<Item>(dictionary.GetValue(ValueKey.Items));
	        // The indexer throws KeyNotFoundException for an item with no matching user item, so
	        // every item needs a holding.
	        ItemMap = items.ToDictionary(a => a, a => userItems[a.Id]);
	    }
	}
}
