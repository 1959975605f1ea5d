/*
 * Describes a GET to friendships/get_searched_users that sends the keyword string as given, with
 * no trimming, length or empty check.
 */
namespace Lorderix.API.Friendships
{
    public sealed class GetSearchedUsersRequest : ServerRequest
    {
        public GetSearchedUsersRequest(string keyword)
        {
            RequestParameter.Set("keyword", keyword);
        }

        public override string RequestPath
        {
            get
            {
                return "friendships/get_searched_users";
            }
        }

         public override MethodType MethodType
        {
            get
            {
                return MethodType.GET;
            }
        }
    }
}
