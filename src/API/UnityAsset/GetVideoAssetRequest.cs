/*
 * Builds a GET to unity_asset/get_video_asset and adds no parameters of its own.
 */
namespace Lorderix.API.UnityAsset
{
    public sealed class GetVideoAssetRequest : ServerRequest
    {
        public GetVideoAssetRequest()
        {
        }

        public override string RequestPath
        {
            get { return "unity_asset/get_video_asset"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
