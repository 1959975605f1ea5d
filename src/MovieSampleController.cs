/*
 * Fetches the video asset description (URL and version) from the server before the scene appears.
 * The play button plays the cached movie file when that version is already cached. Otherwise it
 * downloads the file, writes it to the cache under that version and then plays it. A non-null
 * _downloadClient marks a download in progress: Update shows its progress on a fill image, and
 * further taps are ignored until it finishes.
 */
using System;
using GameKit;
using Lorderix;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    public class MovieSampleController : AppSceneController
    {
        public static string SceneName
        {
            get
            {
                return "MovieSample";
            }
        }

        protected override BgmType BGM
        {
            get
            {
                return BgmType.None;
            }
        }

        public override void OnClickedBackButton()
        {
        }

        [SerializeField]
        Image _progressImage;

        const string MovieFileName = "op.mp4";

        VideoAsset _videoAsset;
        BynaryClient _downloadClient;

        protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
        {
            var request = new Lorderix.API.UnityAsset.GetVideoAssetRequest();
            this.CommunicateServerOnWillAppear<Lorderix.API.UnityAsset.GetVideoAssetResponse>(
                request,
                response =>
                {
                    // The scene completes its transition only after _videoAsset is set, which
                    // OnClickedPlayButton relies on.
                    _videoAsset = response.VideoAsset;
                    if (completion != null)
                    {
                        completion(ControllerTransitionStatus.Completed);
                    }
                },
                completion);
        }

        void Update()
        {
            if (_downloadClient != null)
            {
                _progressImage.fillAmount = _downloadClient.Progress;
            }
        }

        public void OnClickedPlayButton()
        {
            // Ignores taps while a download is running.
            if (_downloadClient != null)
            {
                return;
            }

            if (!SingletonInstance<CacheFileManager>.SharedInstance.IsVersionCached(MovieFileName, _videoAsset.Version))
            {
                _downloadClient = new BynaryClient(_videoAsset.Url);
                _downloadClient.LoadNonRx(
                    _client =>
                    {
                        // Only an OK response is cached and played. In every case the client is
                        // cleared, so the progress display stops and a later tap can start a new
                        // download.
                        if (_client.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // The file is stored with the server version, so the next
                            // IsVersionCached check for that version skips the download.
                            SingletonInstance<CacheFileManager>.SharedInstance.WriteAllBytes(MovieFileName, _downloadClient.Response, _videoAsset.Version);
                            PlayTemporaryCacheMovieFile(MovieFileName);
                        }
                        _downloadClient = null;
                    },
                    30f);
            }
            else
            {
                PlayTemporaryCacheMovieFile(MovieFileName);
            }
        }

        bool PlayTemporaryCacheMovieFile(string filename)
        {
            var path = CacheFileManager.GetPath(filename);
            // CancelOnInput lets a touch stop the movie; the method returns whatever
            // Handheld.PlayFullScreenMovie returns.
            var result = Handheld.PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.CancelOnInput);
            return result;
        }
    }
}
