/*
 * Builds a GET to titles/get_title_voice_asset; this class adds no parameters of its own.
 */
using UnityEngine;


namespace Lorderix.API.Titles
{
    public sealed class GetTitleVoiceAssetRequest : ServerRequest
    {
        public GetTitleVoiceAssetRequest()
        {
        }

        public override string RequestPath
        {
            get { return "titles/get_title_voice_asset"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
