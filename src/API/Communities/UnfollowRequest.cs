/*
 * Describes a POST to communities/unfollow carrying the community_id to unfollow. Apart from the
 * path, it matches the follow request.
 */
namespace Lorderix.API.Communities
{
    public sealed class UnfollowRequest : ServerRequest
    {
        /// <summary>
        /// The id is not range-checked here.
        /// </summary>
        public UnfollowRequest(int communityId)
        {
             // 編集可能パラメーター
            RequestParameter.Set("community_id", communityId);
        }

        public override string RequestPath
        {
            get
            {
                return "communities/unfollow";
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
