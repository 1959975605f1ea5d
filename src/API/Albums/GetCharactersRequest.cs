/*
 * Describes a parameterless GET request to the albums endpoint that lists characters; it sends no
 * parameters.
 */
namespace Lorderix.API.Albums
{
    public sealed class GetCharactersRequest : ServerRequest
    {
        public GetCharactersRequest() {}
         
        public override string RequestPath { get { return "/albums/get_characters"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
