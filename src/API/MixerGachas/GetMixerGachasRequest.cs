/*
 * Describes a parameterless GET to mixer_gachas/get_mixer_gachas/. The empty constructor adds
 * nothing to the request.
 */
namespace Lorderix.API.MixerGachas
{
    public class GetMixerGachasRequest : ServerRequest
    {
        public GetMixerGachasRequest()
        {
        }

        public override string RequestPath
        {
            get
            {
                return "mixer_gachas/get_mixer_gachas/";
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
