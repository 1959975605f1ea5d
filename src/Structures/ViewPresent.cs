/*
 * Pairs a user's present record with the ViewContent that describes what the present contains.
 * Both are converted from nested dictionaries under their own keys.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix.Structures
{
    public class ViewPresent : Entity
    {
        private static class ValueKey
        {
            public const string UserPresent = "user_present";
            public const string ViewContent = "view_content";
        }

        public UserPresent UserPresent { get; private set; }
        public ViewContent ViewContent { get; private set; }

        public override void Initialize(Dictionary<string, object> dictionary)
        {
            UserPresent = ConvertTo<UserPresent>(dictionary.GetValue(ValueKey.UserPresent));
            ViewContent = ConvertTo<ViewContent>(dictionary.GetValue(ValueKey.ViewContent));
        }
    }
}
