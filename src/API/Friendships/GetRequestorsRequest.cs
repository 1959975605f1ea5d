/*
 * Describes a GET to friendships/get_requestors. The given request id is always sent under the key
 * before, even when null or empty.
 */
namespace Lorderix.API.Friendships
{
    public sealed class GetRequestorsRequest : ServerRequest
    {
        public GetRequestorsRequest(string beforeRequestId)
        {
            RequestParameter.Set("before", beforeRequestId);
        }

        public override string RequestPath
        {
            get
            {
                return "friendships/get_requestors";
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
