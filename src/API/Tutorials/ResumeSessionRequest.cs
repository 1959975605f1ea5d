/*
 * Builds a parameterless GET to tutorials/resume_session, the tutorial counterpart of the quest
 * resume request.
 */
namespace Lorderix.API.Tutorials
{
    public sealed class ResumeSessionRequest : ServerRequest
    {
        public ResumeSessionRequest()
        {
        }

        public override string RequestPath
        {
            get { return "tutorials/resume_session"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
