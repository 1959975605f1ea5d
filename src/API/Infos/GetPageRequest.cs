/*
 * Describes a GET to infos/get_page for one page. page defaults to 0 and is always set, even when
 * the default is used.
 */
namespace Lorderix.API.Infos
{
    public class GetPageRequest : ServerRequest
    {
        public GetPageRequest(int page = 0)
        {
            RequestParameter.Set("page", page);
        }

        public override string RequestPath
        {
            get
            {
                return "infos/get_page";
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
