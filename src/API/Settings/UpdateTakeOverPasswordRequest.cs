/*
 * Builds a POST to settings/update_take_over_password that sends the given password unchanged as
 * the password parameter.
 */
namespace Lorderix.API.Settings
{
    public sealed class UpdateTakeOverPasswordRequest : ServerRequest
    {
        public UpdateTakeOverPasswordRequest( string password )
        {
            this.RequestParameter.Set( "password", password );
        }

        public override string RequestPath
        {
            get { return "settings/update_take_over_password"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
