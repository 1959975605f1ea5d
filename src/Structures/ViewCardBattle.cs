/*
 * Adds the card master record to an advantage view card. The base chain parses all inherited
 * fields before Card is read.
 */
namespace Lorderix.Structures
{
    public class ViewCardBattle : ViewCardAdvantage
    {
        private static class ValueKey
        {
            public const string Card = "card";
        }

        public Card Card { get; private set; }

        public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            base.Initialize(dictionary);
        
            Card = ConvertTo<Card>(dictionary.GetValue(ValueKey.Card));
        }
    }
}
