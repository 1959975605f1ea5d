/*
 * Holds a card master record with its stat range: MinAt, MinDf and MinTotal, plus the matching
 * maxima without advantage. Initialize copies all of them straight from the dictionary.
 */
namespace Lorderix.Structures
{
    public class ViewCardMaster : Entity
    {
        private static class ValueKey
        {
            public const string Card = "card";
            public const string MinAt = "min_at";
            public const string MinDf = "min_df";
            public const string MinTotal = "min_total";
            public const string MaxAtWithoutAdvantage = "max_at_without_advantage";
            public const string MaxDfWithoutAdvantage = "max_df_without_advantage";
            public const string MaxTotalWithoutAdvantage = "max_total_without_advantage";
        }

        public Card Card { get; private set; }
        public int MinAt { get; private set; }
        public int MinDf { get; private set; }
        public int MinTotal { get; private set; }
        public int MaxAtWithoutAdvantage { get; private set; }
        public int MaxDfWithoutAdvantage { get; private set; }
        public int MaxTotalWithoutAdvantage { get; private set; }

        public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            // The nested card goes through ConvertTo to become a Card entity. The six stat values
            // are plain ints, and nothing here checks that each minimum is at most its maximum.
            Card = ConvertTo<Card>(dictionary.GetValue(ValueKey.Card));
            MinAt = dictionary.GetValue<int>(ValueKey.MinAt);
            MinDf = dictionary.GetValue<int>(ValueKey.MinDf);
            MinTotal = dictionary.GetValue<int>(ValueKey.MinTotal);
            MaxAtWithoutAdvantage = dictionary.GetValue<int>(ValueKey.MaxAtWithoutAdvantage);
            MaxDfWithoutAdvantage = dictionary.GetValue<int>(ValueKey.MaxDfWithoutAdvantage);
            MaxTotalWithoutAdvantage = dictionary.GetValue<int>(ValueKey.MaxTotalWithoutAdvantage);
        }
    }
}
