/*
 * Describes a GET to /presents/get_presents for the presents whose string ids are passed in.
 */
namespace Lorderix.API.Presents
{
    public sealed class GetPresentsRequest : ServerRequest
        {
        /// <summary>
        /// Because the parameter is params, ids can be listed one by one. With none, an empty array
        /// is set rather than null.
        /// </summary>
        public GetPresentsRequest(params string[] presentIds)
            {
            RequestParameter.Set("present_ids", presentIds);
            }

        public override string RequestPath
            {
            get
                {
                return "/presents/get_presents";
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
