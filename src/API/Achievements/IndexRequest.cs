/*
 * Describes a parameterless POST request to the achievements index endpoint; it sets no request
 * parameters.
 */
namespace Lorderix.API.Achievements
{
    public sealed class IndexRequest : ServerRequest
    {
        public IndexRequest() { }
        
        public override string RequestPath { get { return "/achievements/"; } }
        public override MethodType MethodType { get { return MethodType.POST; } }
    }
}
