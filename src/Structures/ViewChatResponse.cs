/*
 * Holds one chat response ready for display. The nested response record is converted with
 * ConvertTo, and the author name, message and icon card settings are read directly from the
 * dictionary. Initialize assigns every property on each call, so values from an earlier call never
 * carry over. A missing key gives whatever default GetValue returns for that type.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix.Structures
{
    public class ViewChatResponse : Entity
    {
        private static class ValueKey
        {
            public const string Response = "response";
            public const string AuthorUserName = "author_user_name";
            public const string IconCardId = "icon_card_id";
            public const string IconCardEvolved = "icon_card_evolved";
            public const string IconCardSpecial = "icon_card_special";
            public const string Message = "message";
        }

        public ChatResponse Response { get; private set; }
        public string AuthorUserName { get; private set; }
        public int IconCardId { get; private set; }
        public bool IconCardEvolved { get; private set; }
        public bool IconCardSpecial { get; private set; }
        public string Message { get; private set; }

        public override void Initialize(Dictionary<string, object> dictionary)
        {
            Response = ConvertTo<ChatResponse>(dictionary.GetValue(ValueKey.Response));
            AuthorUserName = dictionary.GetValue<string>(ValueKey.AuthorUserName);
            // Icon card id, evolved flag and special flag together choose the author's icon image.
            // ViewUser passes the same three values to Card.GetSquareFrameImageAsset to get that
            // image.
            IconCardId = dictionary.GetValue<int>(ValueKey.IconCardId);
            IconCardEvolved = dictionary.GetValue<bool>(ValueKey.IconCardEvolved);
            IconCardSpecial = dictionary.GetValue<bool>(ValueKey.IconCardSpecial);
            Message = dictionary.GetValue<string>(ValueKey.Message);
        }
    }
}
