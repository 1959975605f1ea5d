/*
 * Builds a POST to tutorials/create_session, which, unlike the quest version, takes no stage or
 * deck.
 */
namespace Lorderix.API.Tutorials
{
    public sealed class CreateSessionRequest : ServerRequest
    {
        public CreateSessionRequest()
        {
        }
        
        public override string RequestPath
        {
            get { return "tutorials/create_session"; }
        }
        
        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
