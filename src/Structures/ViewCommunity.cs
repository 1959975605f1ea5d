/*
 * Wraps a community with its latest response and latest message text for a list display.
 * ShortLastMessage derives a trimmed preview from LastMessage on each read.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix.Structures
{
    public class ViewCommunity : Entity
    {
        private static class ValueKey
        {
            public const string Community = "community";
            public const string LastResponse = "last_response";
            public const string LastMessage = "last_message";
        }

        public Community Community { get; private set; }
        public ITalkResponse LastResponse { get; private set; }
        public string LastMessage { get; private set; }

        public string ShortLastMessage
        {
            get
            {
                if (string.IsNullOrEmpty(LastMessage))
                    return string.Empty;
                // Messages longer than 12 characters keep their first 11 and gain "...". For
                // example, a 20-character message becomes 14 characters. A message of exactly 12
                // characters is returned unchanged.
                if (LastMessage.Length > 12)
                    return LastMessage.Substring(0, 11) + "...";
                return LastMessage;
            }
        }

        public override void Initialize(Dictionary<string, object> dictionary)
        {
            Community = ConvertTo<Community>(dictionary.GetValue(ValueKey.Community));
            // The property is typed as ITalkResponse, but the value is always built as a
            // CommunityResponse.
            LastResponse = ConvertTo<CommunityResponse>(dictionary.GetValue(ValueKey.LastResponse));
            // When the key is absent, LastMessage stays null, and ShortLastMessage then returns an
            // empty string.
            if (dictionary.ContainsKey(ValueKey.LastMessage))
                LastMessage = dictionary.GetValue<string>(ValueKey.LastMessage);
        }
    }
}
