/*
 * Builds a GET to /purchase/get_buyable_coins whose age parameter is a lowercase code picked from
 * the AgeType value.
 */
namespace Lorderix.API.Purchase
{
    public class GetBuyableCoinsRequest : ServerRequest
    {
        public enum AgeType
        {
            U16,
            U20,
            O20,
        }
        
        public GetBuyableCoinsRequest( AgeType age )
        {
            // Maps each enum member to its string, e.g. AgeType.U20 sends age=u20; a value outside
            // the three members matches no case and sends no age parameter.
            switch ( age ) {
            case AgeType.U16:
                this.RequestParameter.Set( "age", "u16" );
                break;
            case AgeType.U20:
                this.RequestParameter.Set( "age", "u20" );
                break;
            case AgeType.O20:
                this.RequestParameter.Set( "age", "o20" );
                break;
            }
        }

        public override string RequestPath
        {
            get { return "/purchase/get_buyable_coins"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
