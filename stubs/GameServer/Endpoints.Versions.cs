// Stand-in of the game's server: the versions an operator sets in settings.json before a run. Every reply but
// get_initial_settings' carries "min_asset_bundle_version" (a client holding older assets relaunches and downloads
// again), and a client older than "required_client_version" is answered app_status_code 1005 (it asks for an update).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>The asset version handed to each client id by its last get_initial_settings.</summary>
        readonly Dictionary<string, long> _assetBundleVersions = new Dictionary<string, long>();

        long MinAssetBundleVersion { get { return Convert.ToInt64(State.Settings["min_asset_bundle_version"]); } }

        /// <summary>The minimum each reply carries; get_initial_settings hands out the version itself and carries none.</summary>
        long MinAssetBundleVersionFor(Request request)
        {
            return request.Path == "settings/get_initial_settings" ? 0 : MinAssetBundleVersion;
        }

        /// <summary>
        /// A client is first handed the seed assets' version (assets.json); from then on the newer of its
        /// last one and the minimum, so a minimum raised above it stands for a newer release of the assets.
        /// </summary>
        long AssetBundleVersionFor(string clientId)
        {
            long last;
            var version = _assetBundleVersions.TryGetValue(clientId, out last) ? Math.Max(last, MinAssetBundleVersion) : _assets.Version;
            _assetBundleVersions[clientId] = version;
            return version;
        }

        /// <summary>The reply to any request of an app version below the required one (a version of numbers, "1.1.0"); null otherwise.</summary>
        Dictionary<string, object> ClientUpdateReply(Request request)
        {
            var required = State.Settings["required_client_version"] as string;
            Version sent;
            if (string.IsNullOrEmpty(required) || (Version.TryParse(request.Version, out sent) && sent >= Version.Parse(required)))
            {
                return null;
            }
            return new Dictionary<string, object> { { "app_status_code", 1005 } };
        }
    }
}
