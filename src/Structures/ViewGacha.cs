/*
 * Models one gacha (random draw) banner for display. Initialize copies the master Gacha record and
 * then reads the purchase options, tip texts, confirmation texts, timing and state from the
 * dictionary. Several values are derived from Gacha during Initialize, so Gacha must be converted
 * before them: the combined Description and ShouldShowNewBadge. The getters for Executable,
 * ByTicket, CostSuffix and IsStartDashGacha are evaluated on each read from the stored fields.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix.Structures
{
    public class ViewGacha : Entity
    {
        private static class ValueKey
        {
            public const string Gacha = "gacha";
            public const string AdditionalDescription = "additional_description";
            public const string TicketAmount = "ticket_amount";
            public const string ExecutableCountCostMap = "executable_count_cost_map";
            public const string ExecutableCountsByTicket = "executable_counts_by_ticket";
            public const string SingleCost = "single_cost";
            public const string TotalCostIfMaxCount = "total_cost_if_max_count";
            public const string SingleButtonTipText = "single_button_tip_text";
            public const string MultiButtonTipText = "multi_button_tip_text";
            public const string ExecuteCountConfirmMap = "execute_count_confirm_map";
            public const string ExecutedCount = "executed_count";
            public const string ImageAssetCode = "image_asset_code";
            public const string RemainingSeconds = "remaining_seconds";
            public const string FavoriteCharacterName = "favorite_character_name";
            public const string Enabled = "enabled";
        }

        public Gacha Gacha { get; private set; }
        public int TicketAmount { get; private set; }
        public Dictionary<int, int> ExecutableCountCostMap { get; private set; }
        public List<int> ExecutableCountsByTicket { get; private set; }
        public int SingleCost { get; private set; }
        public int TotalCostIfMaxCount { get; private set; }
        public string SingleButtonTipText { get; private set; }
        public string MultiButtonTipText { get; private set; }
        public Dictionary<int, string> ExecuteCountConfirmMap { get; private set; }
        public int ExecutedCount { get; private set; }
        public string ImageAssetCode { get; private set; }
        public bool ShouldShowNewBadge { get; private set; }
        public int RemainingSeconds { get; private set; }
        public string FavoriteCharacterName { get; private set; }
        public bool Enabled { get; private set; }
        public string Description { get; private set; }

        /// <summary>
        /// The gacha can be drawn when at least one paid draw count or at least one ticket draw
        /// count is offered. A null collection and an empty one count the same.
        /// </summary>
        public bool Executable { get { return (ExecutableCountCostMap != null && ExecutableCountCostMap.Count > 0) || (ExecutableCountsByTicket != null && ExecutableCountsByTicket.Count > 0); } }
        public bool ByTicket
        {
            get
            {
                // A ticket-only gacha reports ByTicket even when no ticket draw counts are listed.
                if (Gacha.TicketOnly)
                    return true;
                if (ExecutableCountsByTicket != null && ExecutableCountsByTicket.Count > 0)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Coin-cost gachas show the "Pt" suffix, and every other cost type shows the other suffix.
        /// </summary>
        public string CostSuffix { get { return Gacha.CostType == GachaCostType.Coin ? "Pt" : "個"; } }

        public override void Initialize(Dictionary<string, object> dictionary)
        {
            Gacha = ConvertTo<Gacha>(dictionary.GetValue(ValueKey.Gacha));
            TicketAmount = dictionary.GetValue<int>(ValueKey.TicketAmount);
            ExecutableCountsByTicket = dictionary.GetList<int>(ValueKey.ExecutableCountsByTicket);
            // The cost map, SingleCost and TotalCostIfMaxCount are read only when the cost map key
            // is present. Otherwise the map stays null, so Executable then depends on the ticket
            // counts alone, and both costs stay 0.
            if (dictionary.ContainsKey(ValueKey.ExecutableCountCostMap))
            {
                // The map arrives with string keys, and ConvertToDictionary turns the keys and
                // values into ints, giving each draw count its cost.
                ExecutableCountCostMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.ExecutableCountCostMap).ConvertToDictionary<int, int>();
                SingleCost = dictionary.GetValue<int>(ValueKey.SingleCost);
                TotalCostIfMaxCount = dictionary.GetValue<int>(ValueKey.TotalCostIfMaxCount);
            }
            SingleButtonTipText = dictionary.GetValue<string>(ValueKey.SingleButtonTipText);
            MultiButtonTipText = dictionary.GetValue<string>(ValueKey.MultiButtonTipText);
            // Maps each draw count to its confirmation text, with string keys converted to int.
            ExecuteCountConfirmMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.ExecuteCountConfirmMap).ConvertToDictionary<int, string>();

            // The description starts from the master record's text. When the additional
            // description key is present, that text is appended, and a null value falls back to an
            // empty string.
            Description = Gacha.Description;
            if (dictionary.ContainsKey(ValueKey.AdditionalDescription))
            {
                string addDesc = dictionary.GetValue<string>(ValueKey.AdditionalDescription, string.Empty);
                Description += addDesc;
            }
            
            ExecutedCount = dictionary.GetValue<int>(ValueKey.ExecutedCount);
            ImageAssetCode = dictionary.GetValue<string>(ValueKey.ImageAssetCode);
            RemainingSeconds = dictionary.GetValue<int>(ValueKey.RemainingSeconds);
            FavoriteCharacterName = dictionary.GetValue<string>(ValueKey.FavoriteCharacterName);
            Enabled = dictionary.GetValue<bool>(ValueKey.Enabled);
            // The badge shows only for a limited-period gacha that has not yet been drawn. An
            // ExecutedCount of 1 or more hides it.
            ShouldShowNewBadge = Gacha.LimitedPeriod && ExecutedCount == 0;
        }

        /// <summary>
        /// Any positive remaining time marks this as a start-dash gacha. A value of 0 or less does
        /// not.
        /// </summary>
        public bool IsStartDashGacha { get { return RemainingSeconds > 0; } }
    }
}
