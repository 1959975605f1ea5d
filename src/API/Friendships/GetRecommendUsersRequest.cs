/*
 * Describes a parameterless GET to friendships/get_recommend_users. The constructor holds only a
 * placeholder comment, so no parameter is set.
 */
namespace Lorderix.API.Friendships
{
    public sealed class GetRecommendUsersRequest : ServerRequest
    {
        public GetRecommendUsersRequest ()
        {
            // 編集可能パラメーター
        }

        public override string RequestPath
        {
            get
            {
                return "friendships/get_recommend_users";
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
