/*
 * Describes a parameterless GET to the communities/ path, trailing slash included. Nothing is
 * added in the constructor.
 */
namespace Lorderix.API.Communities
{
    public sealed class IndexRequest : ServerRequest
    {
        public IndexRequest ()
        {
            // 編集可能パラメーター
        }

        public override string RequestPath
        {
            get
            {
                return "communities/";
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
