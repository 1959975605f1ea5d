/*
 * Lists the tutorial types and derives, for each one, a display title and the address of a
 * numbered still image asset.
 */
using GameKit;

namespace Lorderix
{
    public class Tutorial
    {
        public enum Type
        {
            Main = 1,         // UI説明
            Album = 2,        // アルバム説明
            Community = 3,    // コミュニティ説明
            Deck = 4,         // デッキ編成説明
            Event = 5,        // イベント
            MixerGacha = 6,      // ミキサーガチャルール
        }
        
        /// <summary>
        /// Unlisted values give an empty title.
        /// </summary>
        public static string TitleName(Type type)
        {
            switch(type)
            {
                case Type.Album: return "アルバムについて";
                case Type.Community: return "キミトークについて";
                case Type.Deck: return "デッキ編成について";
                case Type.Event: return "イベントルール";
                case Type.Main: return "ゲームの遊び方";
                case Type.MixerGacha: return "新聞部について";
                default: return string.Empty;
            }
        }

        public static Asset GetStillImageAsset(Type type, int id)
        {
            // Main images sit directly under /images/tutorial/, as do unlisted values, while other
            // types use a subfolder. For example, Deck with id 2 gives
            // "/images/tutorial/deck/2.jpg", which UrlUtil.Combine joins to
            // ServerConsts.WebResourceBaseURL.
            string url = "/images/tutorial/";
            switch(type)
            {
                case Type.Main: break;
                case Type.Album: url += "album/"; break;
                case Type.Community: url +=  "community/"; break;
                case Type.Deck: url +=  "deck/"; break;
                case Type.Event: url += "event/"; break;
                case Type.MixerGacha: url += "mixer_gacha/"; break;
                default: break;
            }

            var absoluteUrl = UrlUtil.Combine(ServerConsts.WebResourceBaseURL , url + id.ToString() + ".jpg");
            return SingletonInstance<AssetManager>.SharedInstance.GetAsset(absoluteUrl);
        }
    }
}
