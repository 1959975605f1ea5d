/*
 * Builds a GET to tutorials/get_love_story and sets no parameters of its own.
 */
namespace Lorderix.API.Tutorials
{
    public sealed class GetLoveStoryRequest : ServerRequest
    {
        public GetLoveStoryRequest()
        {
        }

        public override string RequestPath
        {
            get { return "tutorials/get_love_story"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
