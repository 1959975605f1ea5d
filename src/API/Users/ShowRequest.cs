/*
 * Builds a GET to users/show for one user, sending the given id string as the user_id parameter.
 */
namespace Lorderix.API.Users
{
    public sealed class ShowRequest : ServerRequest
    {
        public ShowRequest( string userId )
        {
            this.RequestParameter.Set( "user_id", userId );
        }

        public override string RequestPath
        {
            get { return "users/show"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
