/*
 * Describes a POST to friendships/post_request aimed at one user. That user's id is sent as
 * requestee_id with no null or empty check.
 */
namespace Lorderix.API.Friendships
{
    public sealed class PostRequestRequest : ServerRequest
    {
        public PostRequestRequest(string requesteeUserId)
        {
            RequestParameter.Set("requestee_id", requesteeUserId);
        }

        public override string RequestPath
        {
            get
            {
                return "friendships/post_request";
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
