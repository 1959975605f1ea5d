/*
 * Holds one community response ready for display. It has the same layout as the chat response
 * model, except that the nested record is converted to a CommunityResponse. The author name, the
 * icon card id with its evolved and special flags, and the message text are read straight from the
 * dictionary. Every property is assigned on each Initialize call, and a missing key yields
 * GetValue's default for that type.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix.Structures
{
    public class ViewCommunityResponse : Entity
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

        public CommunityResponse Response { get; private set; }
        public string AuthorUserName { get; private set; }
        public int IconCardId { get; private set; }
        public bool IconCardEvolved { get; private set; }
        public bool IconCardSpecial { get; private set; }
        public string Message { get; private set; }

        public override void Initialize(Dictionary<string, object> dictionary)
        {
            Response = ConvertTo<CommunityResponse>(dictionary.GetValue(ValueKey.Response));
            AuthorUserName = dictionary.GetValue<string>(ValueKey.AuthorUserName);
            IconCardId = dictionary.GetValue<int>(ValueKey.IconCardId);
            IconCardEvolved = dictionary.GetValue<bool>(ValueKey.IconCardEvolved);
            IconCardSpecial = dictionary.GetValue<bool>(ValueKey.IconCardSpecial);
            Message = dictionary.GetValue<string>(ValueKey.Message);
        }
    }
}
