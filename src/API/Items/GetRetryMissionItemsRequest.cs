/*
 * Describes a parameterless GET to /items/get_retry_mission_items. The empty constructor adds
 * nothing to the request.
 */
namespace Lorderix.API.Items
{
    public sealed class GetRetryMissionItemsRequest : ServerRequest
    {
        public GetRetryMissionItemsRequest()
        {
        }

        public override string RequestPath
        {
            get
            {
                return "/items/get_retry_mission_items";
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
