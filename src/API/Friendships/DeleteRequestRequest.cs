/*
 * Describes a POST to friendships/delete_request that takes its requestee_id and id from one
 * friendship request object.
 */
using Lorderix.Structures;

namespace Lorderix.API.Friendships
{
    public sealed class DeleteRequestRequest : ServerRequest
    {
        public DeleteRequestRequest(UserFriendshipRequest request)
        {
            // request must be non-null, since both values are read from it.
            RequestParameter.Set("requestee_id", request.RequesteeId);
            RequestParameter.Set("id", request.Id);
        }

        public override string RequestPath
        {
            get
            {
                return "friendships/delete_request";
            }
        }

        public override MethodType MethodType
        {
            get
            {
                return MethodType.POST;
            }
        }
    }
}
