/*
 * Describes a parameterless GET to /event/rankings/. The empty constructor sets nothing.
 */
namespace Lorderix.API.Event.Rankings
{
    public sealed class IndexRequest : ServerRequest
    {
		public IndexRequest()
		{ }

        public override string RequestPath
        {
            get
            {
                return "/event/rankings/";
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
