/*
 * Builds a GET to the quests path and sets no parameters of its own.
 */
namespace Lorderix.API.Quests
{
    public sealed class IndexRequest : ServerRequest
    {
        public IndexRequest()
        {
        }

        public override string RequestPath
        {
            get { return "quests"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
