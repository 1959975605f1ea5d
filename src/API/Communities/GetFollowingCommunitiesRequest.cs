/*
 * Describes a parameterless GET to communities/get_following_communities. The constructor sets
 * nothing, so the request carries only its path and method.
 */
namespace Lorderix.API.Communities
{
    public sealed class GetFollowingCommunitiesRequest : ServerRequest
    {
        public GetFollowingCommunitiesRequest ()
        {
            // 編集可能パラメーター
        }

        public override string RequestPath
        {
            get
            {
                return "communities/get_following_communities";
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
