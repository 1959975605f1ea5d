/*
 * Describes a POST to /presents/receive for the presents whose string ids are passed in.
 */
namespace Lorderix.API.Presents
{
    public sealed class ReceiveRequest : ServerRequest
        {
        /// <summary>
        /// Because the parameter is params, ids can be listed one by one. With none, an empty array
        /// is set.
        /// </summary>
        public ReceiveRequest(params string[] presentIds)
            {
            RequestParameter.Set("present_ids", presentIds);
            }

        public override string RequestPath
            {
            get
                {
                return "/presents/receive";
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
