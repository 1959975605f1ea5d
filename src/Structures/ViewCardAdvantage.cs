/*
 * Extends a view card with powers that include advantage effects plus an advantaging flag, and
 * makes sorting and display use those powers in place of the base ones.
 */
namespace Lorderix.Structures
{
    public class ViewCardAdvantage : ViewCard, ISortableCard
    {
        private static class ValueKey
        {
            public const string OffensePower = "offense_power";
            public const string DefensePower = "defense_power";
            public const string TotalPower = "total_power";
            public const string Advantaging = "advantaging";
        }

        public int OffensePower { get; private set; }
        public int DefensePower { get; private set; }
        public int TotalPower { get; private set; }
        public bool Advantaging { get; private set; }

        /// <summary>
        /// These are hidden with new, not overridden: code holding this object as a ViewCard still
        /// gets the base powers from DisplayOffensePower and its two siblings.
        /// </summary>
        public new int DisplayOffensePower => OffensePower;
        public new int DisplayDefensePower => DefensePower;
        public new int DisplayTotalPower => TotalPower;

        public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            // The base call must come first, so that UserCard and the base powers are set before
            // the fields below are read.
            base.Initialize(dictionary);
        
            OffensePower = dictionary.GetValue<int>(ValueKey.OffensePower);
            DefensePower = dictionary.GetValue<int>(ValueKey.DefensePower);
            TotalPower = dictionary.GetValue<int>(ValueKey.TotalPower);
            // Passes false as the fallback value for the advantaging flag.
            Advantaging = dictionary.GetValue<bool>(ValueKey.Advantaging, false);
        }

        /// <summary>
        /// Same mapping as the base version, except that types 2, 3 and 4 return OffensePower,
        /// DefensePower and TotalPower, so advantage effects change the sort order.
        /// </summary>
        public override long GetValue(CardSortType sortType)
        {
            switch (sortType)
            {
                case CardSortType.レア度順:         return UserCard.RareTypeId;
                case CardSortType.レベル順:         return UserCard.Level;
                case CardSortType.体力順:           return OffensePower;
                case CardSortType.知力順:           return DefensePower;
                case CardSortType.創造力順:         return TotalPower;
                case CardSortType.カード熟練度順:   return UserCard.UsagePt;
                case CardSortType.取得順:           return UserCard.CreatedAt.Ticks;
                case CardSortType.カードID順:       return UserCard.CardId;
            }
            
            return 0;
        }
    }
}
