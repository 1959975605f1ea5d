/*
 * Describes a parameterless GET request to the cards index endpoint.
 */
namespace Lorderix.API.Cards
{
    public sealed class IndexRequest : ServerRequest
    {
        public IndexRequest() {}
         
        public override string RequestPath { get { return "/cards/"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
