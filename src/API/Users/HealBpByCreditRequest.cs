/*
 * Builds a POST to /users/heal_bp_by_credit, sending useCount as the integer parameter use_count.
 */
namespace Lorderix.API.Users
{
    public sealed class HealBpByCreditRequest : ServerRequest
    {
        public HealBpByCreditRequest( int useCount )
        {
            this.RequestParameter.Set( "use_count", useCount );
        }

        public override string RequestPath
        {
            get { return "/users/heal_bp_by_credit"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
