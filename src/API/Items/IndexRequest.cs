/*
 * Describes a parameterless GET to /items/. The constructor holds only a placeholder comment and
 * sets nothing.
 */
namespace Lorderix.API.Items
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
                return "/items/";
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
