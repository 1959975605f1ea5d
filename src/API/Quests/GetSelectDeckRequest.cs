/*
 * Builds a GET to quests/get_select_deck for one stage, sending its id as the integer parameter
 * stage_id.
 */
namespace Lorderix.API.Quests
{
    public sealed class GetSelectDeckRequest : ServerRequest
    {
        public GetSelectDeckRequest( int stageId )
        {
            this.RequestParameter.Set( "stage_id", stageId );
        }

        public override string RequestPath
        {
            get { return "quests/get_select_deck"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
