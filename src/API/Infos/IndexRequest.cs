/*
 * Describes a parameterless GET to the infos/ path. The constructor adds nothing, so the request
 * is defined only by its path and method.
 */
namespace Lorderix.API.Infos
{
    /// <summary>
    /// お知らせ一覧API
    /// </summary>
    public class IndexRequest : ServerRequest
    {
        /// <summary>
        /// お知らせ一覧を取得する
        /// </summary>
        public IndexRequest()
        {
        }

        public override string RequestPath
        {
            get
            {
                return "infos/";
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
