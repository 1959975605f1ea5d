/*
 * Holds a user record with the nickname and icon card settings used to show that user. IconAsset
 * builds the icon image from the three icon card values each time it is read.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix.Structures
{
    public class ViewUser : Entity
    {
        private static class ValueKey
        {
            public const string User = "user";
            public const string Nickname = "nickname";
            public const string IconCardId = "icon_card_id";
            public const string IconCardEvolved = "icon_card_evolved";
            public const string IconCardSpecial = "icon_card_special";
        }

        public User User { get; private set; }
        public string Nickname { get; private set; }
        public int IconCardId { get; private set; }
        public bool IconCardEvolved { get; private set; }
        public bool IconCardSpecial { get; private set; }

        /// <summary>
        /// The icon is the square framed card image chosen by card id and by the evolved and
        /// special flags. It is fetched again on every access rather than stored.
        /// </summary>
        public Asset IconAsset { get { return Card.GetSquareFrameImageAsset(IconCardId, IconCardEvolved, IconCardSpecial); } }

        public override void Initialize(Dictionary<string, object> dictionary)
        {
            User = ConvertTo<User>(dictionary.GetValue(ValueKey.User));
            Nickname = dictionary.GetValue<string>(ValueKey.Nickname);
            IconCardId = dictionary.GetValue<int>(ValueKey.IconCardId);
            IconCardEvolved = dictionary.GetValue<bool>(ValueKey.IconCardEvolved);
            IconCardSpecial = dictionary.GetValue<bool>(ValueKey.IconCardSpecial);
        }
    }
}
