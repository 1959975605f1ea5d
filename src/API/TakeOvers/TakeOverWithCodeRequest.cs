/*
 * Builds a POST to take_overs/take_over_with_code that sends the code and password exactly as
 * given, under take_over_code and take_over_password, with no checks here.
 */
namespace Lorderix.API.TakeOvers
{
    public class TakeOverWithCodeRequest : ServerRequest
    {
        public TakeOverWithCodeRequest( string takeOverCode, string takeOverPassword )
        {
            this.RequestParameter.Set( "take_over_code", takeOverCode );
            this.RequestParameter.Set( "take_over_password", takeOverPassword );
        }

        public override string RequestPath
        {
            get { return "take_overs/take_over_with_code"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
