/*
 * Turns a search response into a list of view users: AfterInitialize converts the value under
 * "searched_view_users" with Entity.ConvertToList and stores it in SearchedViewUsers.
 */
using System.Collections.Generic;

namespace Lorderix.API.Friendships
{
	public sealed class GetSearchedUsersResponse : ServerResponse
	{
        public List<Structures.ViewUser> SearchedViewUsers { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            SearchedViewUsers = Entity.ConvertToList<Structures.ViewUser>(dictionary.GetValue(ValueKey.SearchedViewUsers));
        }

        private class ValueKey
        {
            public const string SearchedViewUsers = "searched_view_users";
        }
    }
}
