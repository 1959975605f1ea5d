/*
 * Builds a GET to stories/get_characters; year_type_id is always sent, and it is 0 when the caller
 * gives no year type.
 */
namespace Lorderix.API.Stories
{
    public sealed class GetCharactersRequest : ServerRequest
    {
        public GetCharactersRequest( int yearTypeId = 0 )
        {
            this.RequestParameter.Set( "year_type_id", yearTypeId );
        }

        public override string RequestPath
        {
            get { return "stories/get_characters"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
