/*
 * Holds the ViewUser list read from the view_users entry of the response, stored as converted,
 * with no lookup map, filtering or sorting.
 */
using System.Collections.Generic;

namespace Lorderix.API.Events.RaidMissions
{
    public class GetSupportedFriendsResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string ViewUsers = "view_users";
        }

        public List<global::Lorderix.Structures.ViewUser> ViewUsers { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            this.ViewUsers = Entity.ConvertToList<global::Lorderix.Structures.ViewUser>(dictionary.GetValue(ValueKey.ViewUsers));
        }
    }
}
