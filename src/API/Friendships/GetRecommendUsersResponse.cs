/*
 * Reads the ViewUser list under the view_users key into ViewUsers with no further processing.
 */
using System.Collections.Generic;

namespace Lorderix.API.Friendships
{
    public sealed class GetRecommendUsersResponse : ServerResponse
    {
        private class ValueKey
        {
            public const string ViewUsers = "view_users";
        }

        public List<Structures.ViewUser> ViewUsers { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            ViewUsers = Entity.ConvertToList<Structures.ViewUser>(dictionary.GetValue(ValueKey.ViewUsers));
        }
    }
}
