/*
 * Fills a login bonus result from a parsed key-value dictionary, reading the day number, the
 * message strings and the view contents, each under a fixed key held in ValueKey.
 */
namespace Lorderix.LoginBonuses
{
    public class Result : Entity
    {
        private static class ValueKey
        {
            public const string Day = "day";
            public const string Messages = "messages";
            public const string ViewContents = "view_contents";
        }

        public int Day { get; private set; }
        public System.Collections.Generic.List<string> Messages { get; private set; }
        public System.Collections.Generic.List<Lorderix.Structures.ViewContent> ViewContents { get; private set; }

        public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            Day = dictionary.GetValue<int>(ValueKey.Day);
            Messages = dictionary.GetList<string>(ValueKey.Messages);
            // The contents are nested objects, so they go through ConvertToList to become
            // ViewContent entities instead of being read as a plain list like Messages.
            ViewContents = ConvertToList<Lorderix.Structures.ViewContent>(dictionary.GetValue(ValueKey.ViewContents));
        }
    }
}
