/*
 * Builds a POST to tutorials/update_current_tutorial_id; a tutorialId of 0 counts as absent, so no
 * tutorial_id parameter is sent.
 */
namespace Lorderix.API.Tutorials
{
    public sealed class UpdateCurrentTutorialIdRequest : ServerRequest
    {
        public UpdateCurrentTutorialIdRequest(int tutorialId)
        {
            if (tutorialId != 0)
            {
                this.RequestParameter.Set("tutorial_id", tutorialId);
            }
        }

        public override string RequestPath
        {
            get { return "tutorials/update_current_tutorial_id"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
