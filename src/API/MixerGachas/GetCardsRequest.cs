/*
 * Describes a parameterless GET to mixer_gachas/get_cards/. The empty constructor adds nothing to
 * the request.
 */
namespace Lorderix.API.MixerGachas
{
    public class GetCardsRequest : ServerRequest
    {
        public GetCardsRequest()
        {
        }

        public override string RequestPath
        {
            get
            {
                return "mixer_gachas/get_cards/";
            }
        }

        public override MethodType MethodType
        {
            get
            {
                return MethodType.GET;
            }
        }
    }
}
