/*
 * Builds a GET to /tutorials/ with no parameters added by the constructor.
 */
namespace Lorderix.API.Tutorials
{
    public sealed class IndexRequest : ServerRequest
    {
        public IndexRequest()
        {
        }

        public override string RequestPath
        {
            get { return "/tutorials/"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
