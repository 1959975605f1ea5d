/*
 * Represents a user's card with its base powers, evolution state and limit-break count, and
 * supplies the sort keys, filter checks and image assets that card lists use. Initialize reads the
 * nested UserCard first. The Contained checks, the image assets and most GetValue cases
 * dereference it, so they need Initialize to have run. GetValue is virtual, and subclasses
 * override it to sort by their own powers.
 */
namespace Lorderix.Structures
{
    public class ViewCard : Entity, ISortableCard
    {
        /// <summary>
        /// These are the sort keys that GetValue consumes. The numbers are set explicitly, so
        /// reordering the members does not change their values.
        /// </summary>
        public enum CardSortType : int
        {
            レア度順 = 0,
            レベル順 = 1,
            体力順 = 2,
            知力順 = 3,
            創造力順 = 4,
            カード熟練度順 = 5,
            取得順 = 6,
            カードID順 = 7,
            /// <summary>
            /// LightMix has no case in GetValue, so it yields 0 for every card.
            /// </summary>
            LightMix = 8,
        };

        private static class ValueKey
        {
            public const string UserCard = "user_card";
            public const string BaseOffensePower = "base_offense_power";
            public const string BaseDefensePower = "base_defense_power";
            public const string BaseTotalPower = "base_total_power";
            public const string Evolved = "evolved";
            public const string LimitBrokenCount = "limit_broken_count";
        }

        public UserCard UserCard { get; private set; }
        public int BaseOffensePower { get; private set; }
        public int BaseDefensePower { get; private set; }
        public int BaseTotalPower { get; private set; }
        public bool Evolved { get; private set; }
        public int LimitBrokenCount { get; private set; }

        /// <summary>
        /// Here the display values equal the base values. ViewCardAdvantage hides them with new, so
        /// which version runs depends on the declared type of the reference.
        /// </summary>
        public int DisplayOffensePower => BaseOffensePower;
        public int DisplayDefensePower => BaseDefensePower;
        public int DisplayTotalPower => BaseTotalPower;

        public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            UserCard = ConvertTo<UserCard>(dictionary.GetValue(ValueKey.UserCard));
            BaseOffensePower = dictionary.GetValue<int>(ValueKey.BaseOffensePower);
            BaseDefensePower = dictionary.GetValue<int>(ValueKey.BaseDefensePower);
            BaseTotalPower = dictionary.GetValue<int>(ValueKey.BaseTotalPower);
            Evolved = dictionary.GetValue<bool>(ValueKey.Evolved);
            LimitBrokenCount = dictionary.GetValue<int>(ValueKey.LimitBrokenCount);
        }

        /// <summary>
        /// Returns a long so that the creation tick count fits alongside the int keys. Types 2, 3
        /// and 4 map to BaseOffensePower, BaseDefensePower and BaseTotalPower. Type 6 maps to
        /// CreatedAt.Ticks, so later cards give larger values. Any type without a case returns 0.
        /// </summary>
        public virtual long GetValue(CardSortType sortType)
        {
            switch (sortType)
            {
                case CardSortType.レア度順:         return UserCard.RareTypeId;
                case CardSortType.レベル順:         return UserCard.Level;
                case CardSortType.体力順:           return BaseOffensePower;
                case CardSortType.知力順:           return BaseDefensePower;
                case CardSortType.創造力順:         return BaseTotalPower;
                case CardSortType.カード熟練度順:   return UserCard.UsagePt;
                case CardSortType.取得順:           return UserCard.CreatedAt.Ticks;
                case CardSortType.カードID順:       return UserCard.CardId;
            }
            
            return 0;
        }

        /// <summary>
        /// These overloads are for filters: each is true when the card's year type, or its rare
        /// type, is in the given set. An empty set matches nothing.
        /// </summary>
        public bool Contained(System.Collections.Generic.HashSet<YearType> yearTypes)
        {
            return yearTypes.Contains(UserCard.YearType);
        }

        public bool Contained(System.Collections.Generic.HashSet<Cards.RareType> rareTypes)
        {
            return rareTypes.Contains(UserCard.RareType);
        }
        public GameKit.Asset FullsizeNoFrameImageAsset => Card.GetFullsizeNoFrameImageAsset(UserCard.CardId, Evolved, UserCard.Special);
        public GameKit.Asset FullsizeFrameImageAsset => Card.GetFullsizeFrameImageAsset(UserCard.CardId, Evolved, UserCard.Special);
        public GameKit.Asset HalfsizeFrameImageAsset => Card.GetHalfsizeFrameImageAsset(UserCard.CardId, Evolved, UserCard.Special);
        /// <summary>
        /// The transparent image is looked up without the special flag, unlike the other five
        /// assets.
        /// </summary>
        public GameKit.Asset TransparentImageAsset => Card.GetTransparentImageAsset(UserCard.CardId, Evolved);
        public GameKit.Asset RectImageAsset => Card.GetRectImageAsset(UserCard.CardId, Evolved, UserCard.Special);
        public GameKit.Asset SquareFrameImageAsset => Card.GetSquareFrameImageAsset(UserCard.CardId, Evolved, UserCard.Special);
    }
}
