/*
 * Builds a POST to /users/heal_st_by_credit, sending useCount as use_count, in the same shape as
 * the BP request.
 */
namespace Lorderix.API.Users
{
    public sealed class HealStByCreditRequest : ServerRequest
    {
        public HealStByCreditRequest( int useCount )
        {
            this.RequestParameter.Set( "use_count", useCount );
        }

        public override string RequestPath
        {
            get { return "/users/heal_st_by_credit"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
