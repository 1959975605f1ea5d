/*
 * Pairs each friend user with that friend's last chat response, matching the response whose author
 * id equals the user's User.Id.
 */
using System.Linq;
using System.Collections.Generic;

namespace Lorderix.API.Friendships
{
    public sealed class GetFriendUsersResponse : ServerResponse
    {
        private class ValueKey
        {
            public const string FriendUsers = "friend_users";
            public const string LastResponses = "last_responses";
        }

        public Dictionary<Structures.ViewUser, Structures.ViewChatResponse> FriendLastResponseMap { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            var friendUsers = Entity.ConvertToList<Structures.ViewUser>(dictionary.GetValue(ValueKey.FriendUsers));
            var chatResponses = Entity.ConvertToList<Structures.ViewChatResponse>(dictionary.GetValue(ValueKey.LastResponses));
            // Keyed by the ViewUser object, so lookups need that same instance or one equal to it.
            // SingleOrDefault gives the default for a friend with no response and throws if two
            // responses share an author.
            FriendLastResponseMap = friendUsers.ToDictionary(x => x, x => chatResponses.SingleOrDefault(y => y.Response.AuthorUserId == x.User.Id));
        }
    }
}
