/*
 * Builds a parameterless POST to quests/retire_session; no session identifier is set by this
 * class.
 */
namespace Lorderix.API.Quests
{
    public sealed class RetireSessionRequest : ServerRequest
    {
        public RetireSessionRequest()
        {
        }

        public override string RequestPath
        {
            get { return "quests/retire_session"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
