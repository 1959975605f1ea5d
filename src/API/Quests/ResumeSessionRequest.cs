/*
 * Builds a parameterless GET to quests/resume_session; no parameter set here names the session to
 * resume.
 */
namespace Lorderix.API.Quests
{
    public sealed class ResumeSessionRequest : ServerRequest
    {
        public ResumeSessionRequest()
        {
        }

        public override string RequestPath
        {
            get { return "quests/resume_session"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
