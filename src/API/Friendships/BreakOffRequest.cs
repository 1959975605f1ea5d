/*
 * Describes a POST to friendships/break_off for the user whose id is passed in. The argument is
 * named friendUserId, but it goes out under friend_id.
 */
namespace Lorderix.API.Friendships
{
    public sealed class BreakOffRequest : ServerRequest
    {
        public BreakOffRequest(string friendUserId)
        {
            RequestParameter.Set("friend_id", friendUserId);
        }

        public override string RequestPath
        {
            get
            {
                return "friendships/break_off";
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
