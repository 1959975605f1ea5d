/*
 * Builds a VideoAsset by passing the "video_asset" dictionary to its Initialize method.
 */
using System.Collections.Generic;

namespace Lorderix.API.UnityAsset
{
    public sealed class GetVideoAssetResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string VideoAsset = "video_asset";
        }

        public GetVideoAssetResponse() : base() { }

        public VideoAsset VideoAsset { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            VideoAsset = new VideoAsset();
            // The indexer and the cast throw if the key is missing or its value is not a
            // dictionary, so this response needs the video asset to be present.
            VideoAsset.Initialize((Dictionary<string, object>)dictionary[ValueKey.VideoAsset]);
        }
    }
}
