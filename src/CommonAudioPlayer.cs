/*
 * Gives static entry points for background music, sound effects and voice, each routed to the
 * shared AudioPlayService. The sound effect and voice calls load the asset's AudioClip
 * asynchronously and play it from the load callback, so playback starts after the call returns; a
 * null asset is ignored. Voice playback also checks the user's download setting and skips clips
 * not already cached.
 */
using System;
using UnityEngine;
using GameKit;

namespace Lorderix
{
	public static class CommonAudioPlayer
	{
		public static void PlayBGMAsync(BgmType bgm, float volume = 1.0f)
		{
			Asset asset;
			// A BgmType missing from the dictionary plays nothing.
			if (SingletonInstance<AssetDictionary>.SharedInstance.Bgms.TryGetValue(bgm, out asset))
			{
				PlayBGMAsync(asset, volume);
			}
		}

		public static void PlayBGMAsync(Asset asset, float volume = 1.0f)
		{
			if (asset == null)
				return;
 
			// Hands the asset itself to the service rather than loading a clip here.
			Service<AudioPlayService>.SharedInstance.PlayBGM(asset);
		}

		public static void StopBGM()
		{
			Service<AudioPlayService>.SharedInstance.Stop(AudioPlayService.AudioLayerType.BGM);
		}

	    public static Asset CurrentBGM
	    {
            get { return Service<AudioPlayService>.SharedInstance.CurrentBGM; } 
	    }

	    public static void PlaySEAsync(Asset asset, float volume = 1f)
        {
            if (asset == null)
                return;

            asset.GetMainAssetAsync<AudioClip>((AudioClip audioClip) =>
            {
                // A clip that fails to load is dropped without a sound.
                if(audioClip != null)
                    PlaySE(audioClip, volume );
            } );
        }

	    public static void PlaySE(AudioClip audioClip, float volume = 1f)
	    {
            Service<AudioPlayService>.SharedInstance.PlaySE(audioClip, volume, 0f);
	    }

        public static void PlayVoiceAsync(Asset asset, float volume = 1f, Action onStartPlaying = null)
        {
            if (asset == null)
            {
                return;
            }
            
            // With voice downloads turned off, only clips already cached on the device are played;
            // the raw-file and asset-bundle variants each have their own cache check, and any
            // other variant type falls through to the normal load.
            if (!LocalUserSetting.SharedInstance.DownloadVoice)
            {
                if (asset.CurrentVariantAsset as GameKit.Assets.RawAssetVariantAsset != null)
                {
                    var raw = asset.CurrentVariantAsset as GameKit.Assets.RawAssetVariantAsset;
                    if (!AudioDownloadClient.IsCached(raw.Url))
                    {
                        // The callback still fires when the clip is skipped, so a caller waiting
                        // on it always gets one call unless the asset was null.
                        if (onStartPlaying != null)
                        {
                            onStartPlaying();
                        }
                        return;
                    }
                }

                if (asset.CurrentVariantAsset as GameKit.Assets.AssetBundleVariantAsset != null)
                {
                    var asb = asset.CurrentVariantAsset as GameKit.Assets.AssetBundleVariantAsset;
                    if (!UnityEngine.Caching.IsVersionCached(asb.URL, asb.AssetBundleHash))
                    {
                        if (onStartPlaying != null)
                        {
                            onStartPlaying();
                        }
                        return;
                    }
                }
            }

            asset.GetMainAssetAsync<AudioClip>((AudioClip audioClip) =>
            {
                if (audioClip != null)
                {
                    PlayVoice(audioClip, volume);
                }
                // Runs after the play request, or right after a null clip, so it marks the end of
                // the attempt rather than a successful start.
                if (onStartPlaying != null)
                {
                    onStartPlaying();
                }
            });
        }

        private static void PlayVoice(AudioClip audioClip, float volume)
        {
            Service<AudioPlayService>.SharedInstance.PlayVoice(audioClip, volume, 0f);
        }

        public static void StopVoice()
        {
            Service<AudioPlayService>.SharedInstance.Stop(AudioPlayService.AudioLayerType.Voice);
        }

		public static void StopAll()
		{
			Service<AudioPlayService>.SharedInstance.StopAll();
		}
	}
}
