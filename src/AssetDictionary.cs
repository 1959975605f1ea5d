/*
 * Keeps the table of background music assets and builds the asset names and web URLs for
 * backgrounds, currency-style icons, Live2D files, story stills and sound effects. Initialize
 * fills only the entries that come from local assets. AddAssetBundles adds the bundle-backed
 * tracks once the AssetManager knows the bundles, and AssetInitializer.SetUp calls the two in that
 * order on each setup. The static helpers hold no state and each resolves a name through the
 * shared AssetManager, some by a bundle name ending in .unity3d and others by combining
 * ServerConsts.WebResourceBaseURL with a path.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorderix
{
    public sealed class AssetDictionary : GameKit.SingletonInstance<AssetDictionary>
    {  
        /// <summary>
        /// Filling the table here means Bgms is never null, even before any asset bundle setup has
        /// run.
        /// </summary>
        public AssetDictionary()
        {
            Initialize();
        }
        
        /// <summary>
        /// Reading a BgmType that neither Initialize nor AddAssetBundles has added throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<BgmType, GameKit.Asset> Bgms { get; private set; }
        public GameKit.Asset Live2dPrefab { get; private set; }

        /// <summary>
        /// Replaces the whole table, so bundle tracks from an earlier setup are dropped until
        /// AddAssetBundles runs again.
        /// </summary>
        public void Initialize()
        {
            Bgms = new Dictionary<BgmType, GameKit.Asset>();
            // None maps to a null asset, and AudioPlayService.PlayBGM passes null on to
            // BGMController.Play, which fades out the current track, so None means silence.
            Bgms[BgmType.None] = null;
            Bgms[BgmType.Title] = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.CreateLocalAsset ("sound/bgm/title");
            Live2dPrefab = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.CreateLocalAsset ("Prefabs/Common/Live2d");
        }

        /// <summary>
        /// Must run after the AssetManager has registered the downloaded bundles, which
        /// AssetInitializer does only after CreateAssetsCoroutine finishes. Indexer assignment
        /// overwrites existing keys, so calling this again only refreshes the entries.
        /// </summary>
        public void AddAssetBundles(GameKit.AssetManager manager)
        {
            Bgms[BgmType.CharacterRoomEvening] = manager.GetAsset("sound/bgm/chararoom_evening.wav.unity3d");
            Bgms[BgmType.CharacterRoomMorning] = manager.GetAsset("sound/bgm/chararoom_morning.wav.unity3d");
            Bgms[BgmType.CharacterRoomNight] = manager.GetAsset("sound/bgm/chararoom_night.wav.unity3d");
            Bgms[BgmType.MyPage1] = manager.GetAsset("sound/bgm/mypage-1.wav.unity3d");
            Bgms[BgmType.MyPage2] = manager.GetAsset("sound/bgm/mypage-2.wav.unity3d");
            Bgms[BgmType.QuestMain1] = manager.GetAsset("sound/bgm/quest_main-1.wav.unity3d");
            Bgms[BgmType.QuestMain2] = manager.GetAsset("sound/bgm/quest_main-2.wav.unity3d");
            Bgms[BgmType.StoryComical] = manager.GetAsset("sound/bgm/story_comical.wav.unity3d");
            Bgms[BgmType.StoryNormal] = manager.GetAsset("sound/bgm/story_normal.wav.unity3d");
            Bgms[BgmType.StorySerious] = manager.GetAsset("sound/bgm/story_serious.wav.unity3d");
            Bgms[BgmType.MainTheme] = manager.GetAsset("sound/bgm/op_theme_60sec.wav.unity3d");
            Bgms[BgmType.MissionAfterWin] = manager.GetAsset("sound/bgm/mission_after_win.wav.unity3d");
            Bgms[BgmType.MissionAfterOngoing] = manager.GetAsset("sound/bgm/mission_after_ongoing.wav.unity3d");
            Bgms[BgmType.MissionAfterLose] = manager.GetAsset("sound/bgm/mission_after_lose.wav.unity3d");
            Bgms[BgmType.MissionBefore] = manager.GetAsset("sound/bgm/mission_before.wav.unity3d");
            Bgms[BgmType.MissionRandom] = manager.GetAsset("sound/bgm/mission_random.wav.unity3d");
            Bgms[BgmType.MissionLast] = manager.GetAsset("sound/bgm/mission_last.wav.unity3d");
            Bgms[BgmType.GachaTheme] = manager.GetAsset("sound/bgm/gacha_theme.wav.unity3d");
        }

        /// <summary>
        /// Looks up the bundle for the requested time range and, when TryGetAssetBundleAsset gives
        /// null, falls back to the range-2 image of the same id. For id forest and range 3 it tries
        /// image/background/default/forest_3.png.unity3d, then forest_2.png.unity3d. The fallback
        /// goes through GetAsset rather than the Try variant.
        /// </summary>
        public static GameKit.Asset GetBackgroundImage(string id, string timeRange)
        {
            GameKit.Asset asset = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.TryGetAssetBundleAsset("image/background/default/" + id + "_" + timeRange + ".png.unity3d");
            if (asset == null)
            {
                asset = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset("image/background/default/" + id + "_2.png.unity3d");
            }
            return asset;
        }

        /// <summary>
        /// Same time-range lookup and range-2 fallback as GetBackgroundImage, but under
        /// image/background/mypage/.
        /// </summary>
        public static GameKit.Asset GetWideBackgroundImage(string id, string timeRange)
        {
            GameKit.Asset asset = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.TryGetAssetBundleAsset("image/background/mypage/" + id + "_" + timeRange + ".png.unity3d");
            if (asset == null)
            {
                asset = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset("image/background/mypage/" + id + "_2.png.unity3d");
            }
            return asset;
        }

        public static GameKit.Asset GetFunctionBackgroundImage(string functionName)
        {
            return GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset("image/background/function/" + functionName + ".png.unity3d");
        }

        /// <summary>
        /// Unlike the bundle lookups above, this builds web URLs from
        /// ServerConsts.WebResourceBaseURL and uses GetAsset for both tries, so the range-2
        /// fallback happens only when GetAsset itself returns null.
        /// </summary>
        public static GameKit.Asset GetBackgroundThumbnailImage(string id, string timeRange)
        {
            GameKit.Asset asset = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset(GameKit.UrlUtil.Combine(ServerConsts.WebResourceBaseURL, "image/background/thumbnail/" + id + "_" + timeRange + ".png.unity3d"));
            if (asset == null)
            {
                asset = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset(GameKit.UrlUtil.Combine(ServerConsts.WebResourceBaseURL, "image/background/thumbnail/" + id + "_2.png.unity3d"));
            }
            return asset;
        }

        public static GameKit.Asset ImpressionPtNoFrameImage
        {
            get
            {
                return GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset("image/impression_pt/no_frame/content/default.png.unity3d");
            }
        }

        /// <summary>
        /// The Frame images are loaded as web JPEGs under the resource base URL, while the matching
        /// NoFrame images are bundle PNGs.
        /// </summary>
        public static GameKit.Asset ImpressionPtFrameImage
        {
            get
            {
                return GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset(GameKit.UrlUtil.Combine(ServerConsts.WebResourceBaseURL, "/images/impression_pt/frame/content/default.jpg"));
            }
        }

        public static GameKit.Asset CardExpPtNoFrameImage
        {
            get
            {
                return GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset("image/card_exp_pt/no_frame/content/default.png.unity3d");
            }
        }

        public static GameKit.Asset CardExpPtFrameImage
        {
            get
            {
                return GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset(GameKit.UrlUtil.Combine(ServerConsts.WebResourceBaseURL, "/images/card_exp_pt/frame/content/default.jpg"));
            }
        }

        public static GameKit.Asset CreditNoFrameImage
        {
            get
            {
                return GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset("image/credit/no_frame/content/default.png.unity3d");
            }
        }

        public static GameKit.Asset CreditFrameImage
        {
            get
            {
                return GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset(GameKit.UrlUtil.Combine(ServerConsts.WebResourceBaseURL, "/images/credit/frame/content/default.jpg"));
            }
        }

        /// <summary>
        /// Returns only the bundle name, not an asset, and the caller resolves it; motion idle
        /// gives live2d/motion/idle.mtn.bytes.unity3d.
        /// </summary>
        public static string GetLive2dMotionFilePath(string motionName)
        {
            return "live2d/motion/" + motionName + ".mtn.bytes.unity3d";
        }

        public static string GetLive2dExpressionFilePath(string expressionName)
        {
            return "live2d/expression/" + expressionName + ".exp.json.unity3d";
        }

        /// <summary>
        /// Builds the base URL combined with images/story/still/, then id, then .jpg, so id 12 ends
        /// in images/story/still/12.jpg.
        /// </summary>
        public static GameKit.Asset GetStillImageAsset(string id)
        {
            System.Text.StringBuilder urlBuilder = new System.Text.StringBuilder();
            urlBuilder.Append(GameKit.UrlUtil.Combine(ServerConsts.WebResourceBaseURL, "images/story/still/")).Append(id).Append(".jpg");
            return GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset(urlBuilder.ToString());
        }

        /// <summary>
        /// Returns the asset, not an AudioClip, while AudioPlayService.PlaySE takes an AudioClip,
        /// so the clip must be loaded from this asset before playing.
        /// </summary>
        public static GameKit.Asset GetSoundEffect(string soundEffectName)
        {
            return GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset("sound/se/" + soundEffectName + ".wav.unity3d");
        }

    }
}
