/*
 * Combines an album entry, its card master, its character and an optional battle card. The two
 * image properties prefer the battle card's assets and fall back to the album entry's.
 */
namespace Lorderix.Structures
{
    public class ViewAlbum : Entity
    {
        private static class ValueKey
        {
            public const string UserAlbum = "user_album";
            public const string ViewCardMaster = "view_card_master";
            public const string ViewCard = "view_card";
            public const string Character = "character";
        }

        public UserAlbum UserAlbum { get; private set; }
        public ViewCardMaster ViewCardMaster { get; private set; }
        public ViewCardBattle ViewCard { get; private set; }
        public Character Character { get; private set; }

        public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            UserAlbum = ConvertTo<UserAlbum>(dictionary.GetValue(ValueKey.UserAlbum));
            ViewCardMaster = ConvertTo<ViewCardMaster>(dictionary.GetValue(ValueKey.ViewCardMaster));
            Character = ConvertTo<Character>(dictionary.GetValue(ValueKey.Character));

            // The view card may be absent or null. In that case ViewCard stays null, and the image
            // properties below use that to pick the album entry's assets.
            if (dictionary.TryGetValue(ValueKey.ViewCard, out var viewCardObj) && viewCardObj != null)
            {
                ViewCard = ConvertTo<ViewCardBattle>(viewCardObj);
            }
        }

        /// <summary>
        /// When a view card exists, its frame image wins; otherwise UserAlbum must be set, since it
        /// is dereferenced without a check.
        /// </summary>
        public GameKit.Asset HalfsizeFrameImageAsset => ViewCard == null ? UserAlbum.HalfsizeFrameImageAsset : ViewCard.HalfsizeFrameImageAsset;
        public GameKit.Asset SquareFrameImageAsset => ViewCard == null ? UserAlbum.SquareFrameImageAsset : ViewCard.SquareFrameImageAsset;
    }
}
