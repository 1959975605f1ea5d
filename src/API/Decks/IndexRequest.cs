/*
 * Describes a parameterless GET to the decks/ path. The constructor adds nothing, so the request
 * is defined only by its path and its GET method.
 */
namespace Lorderix.API.Decks
{
    ///<summary>
    ///デッキ一覧API
    /// </summary>
    public class IndexRequest : ServerRequest
    {
        /// <summary>
        /// デッキ一覧を取得する
        /// </summary>
        public IndexRequest()
        {
        }

        public override string RequestPath
        {
            get
            {
                return "decks/";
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
