// Stand-in of the game's server: what the developer sample screens ask for (the movie sample's video
// asset of master "video_asset", served by the asset host's web files).
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Server
    {
        [Route("unity_asset/get_video_asset")]
        Dictionary<string, object> GetVideoAsset(Request request)
        {
            var video = (Dictionary<string, object>)State.Master["video_asset"];
            return new Dictionary<string, object>
            {
                { "video_asset", new Dictionary<string, object> { { "url", WebBaseUrl + video["path"] }, { "version", video["version"] } } },
            };
        }
    }
}
