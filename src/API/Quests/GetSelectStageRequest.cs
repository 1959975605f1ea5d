/*
 * Builds a GET to quests/get_select_stage for one quest, passing its id as the integer parameter
 * quest_id.
 */
namespace Lorderix.API.Quests
{
    public sealed class GetSelectStageRequest : ServerRequest
    {
        public GetSelectStageRequest( int questId )
        {
            this.RequestParameter.Set( "quest_id", questId );
        }

        public override string RequestPath
        {
            get { return "quests/get_select_stage"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
