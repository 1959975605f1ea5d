/*
 * Describes a parameterless GET to /presents/. The empty constructor sets nothing, so only the
 * path and method define the call.
 */
namespace Lorderix.API.Presents
{
    public sealed class IndexRequest : ServerRequest
        {
        public IndexRequest ()
            {
            }

        public override string RequestPath
            {
            get
                {
                return "/presents/";
                }
            }

        public override MethodType MethodType
            {
            get
                {
                return MethodType.GET;
                }
            }
        }
    }
