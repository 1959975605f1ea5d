/*
 * Builds a POST to quests/create_session that sends the chosen stage and deck as the integer
 * parameters stage_id and deck_id.
 */
namespace Lorderix.API.Quests
{
    public sealed class CreateSessionRequest : ServerRequest
    {
        public CreateSessionRequest( int stageId, int deckId )
        {
            this.RequestParameter.Set( "stage_id", stageId );
            this.RequestParameter.Set( "deck_id", deckId );
        }

        public override string RequestPath
        {
            get { return "quests/create_session"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
