/*
 * Builds a POST to take_overs/take_over_with_twitter; the constructor adds no parameters of its
 * own.
 */
namespace Lorderix.API.TakeOvers
{
    public class TakeOverWithTwitterRequest : ServerRequest
    {
        public TakeOverWithTwitterRequest()
        {
        }

        public override string RequestPath
        {
            get { return "take_overs/take_over_with_twitter"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
