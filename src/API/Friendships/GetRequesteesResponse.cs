/*
 * Pairs each listed user with the friendship request whose RequesteeId equals that user's User.Id,
 * taken from the requests list in the same response.
 */
using System.Linq;
using System.Collections.Generic;

namespace Lorderix.API.Friendships
{
    public sealed class GetRequesteesResponse : ServerResponse
    {
        private class ValueKey
        {
            public const string ViewUsers = "view_users";
            public const string Requests = "requests";
        }

        public Dictionary<Structures.ViewUser, UserFriendshipRequest> UserRequestMap { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            var viewUsers = Entity.ConvertToList<Structures.ViewUser>(dictionary.GetValue(ValueKey.ViewUsers));
            // Find returns the first matching request, or the type's default when none matches.
            // ToDictionary throws if the same ViewUser key appears twice.
            var requests = Entity.ConvertToList<UserFriendshipRequest>(dictionary.GetValue(ValueKey.Requests));

            // 送ったリクエストのリストから対象を探し出してマッピングする
            UserRequestMap = viewUsers.ToDictionary(a => a, _ => requests.Find(request => request.RequesteeId == _.User.Id));
        }
    }
}
