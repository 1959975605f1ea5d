/*
 * Builds a GET to /tutorials/set_param_for_end_movie; the constructor sets no parameters of its
 * own.
 */
namespace Lorderix.API.Tutorials
{
    public sealed class SetParamForEndMovieRequest : ServerRequest
    {
        public SetParamForEndMovieRequest()
        {
        }

        public override string RequestPath
        {
            get { return "/tutorials/set_param_for_end_movie"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
