/*
 * Describes a parameterless GET to friendships/get_friend_users. The constructor holds only a
 * placeholder comment and adds nothing.
 */
namespace Lorderix.API.Friendships
{
    public sealed class GetFriendUsersRequest : ServerRequest
    {
        public GetFriendUsersRequest ()
        {
            // 編集可能パラメーター
        }

        public override string RequestPath
        {
            get
            {
                return "friendships/get_friend_users";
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
