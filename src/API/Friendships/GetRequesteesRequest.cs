/*
 * Describes a parameterless GET to friendships/get_requestees. The constructor holds only a
 * placeholder comment and adds nothing.
 */
namespace Lorderix.API.Friendships
{
    public sealed class GetRequesteesRequest : ServerRequest
    {
        public GetRequesteesRequest ()
        {
            // 編集可能パラメーター
        }

        public override string RequestPath
        {
            get
            {
                return "friendships/get_requestees";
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
