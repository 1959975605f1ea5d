/*
 * Describes a POST to communities/follow that carries a single community_id parameter naming the
 * community to follow.
 */
namespace Lorderix.API.Communities
{
    public sealed class FollowRequest : ServerRequest
    {
        public FollowRequest(int communityId)
        {
             // 編集可能パラメーター
            RequestParameter.Set("community_id", communityId);
        }

        public override string RequestPath
        {
            get
            {
                return "communities/follow";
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
