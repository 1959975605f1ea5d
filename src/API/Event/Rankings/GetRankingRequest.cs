/*
 * Describes a GET to /event/rankings/get_ranking for one page of a ranking, in either the first
 * half or not.
 */
namespace Lorderix.API.Event.Rankings
{
    public sealed class GetRankingRequest : ServerRequest
    {
        public GetRankingRequest(bool isFirstHalf, int page, int before = 0, int after = 0)
        {
            RequestParameter.Set("first_half", isFirstHalf);
            // page is sent as given, with no lower-bound check.
            RequestParameter.Set("page", page);
        }

        public override string RequestPath
        {
            get
            {
                return "/event/rankings/get_ranking";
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
