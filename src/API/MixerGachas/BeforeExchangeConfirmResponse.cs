/*
 * Reads the pre-exchange confirmation payload into a list of user mixer gachas and two maps keyed
 * by RareType, one of costs and one of counts to be exchanged. Each map arrives with string keys
 * and is rebuilt with typed integers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorderix.Cards;

namespace Lorderix.API.MixerGachas
{
    public class BeforeExchangeConfirmResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string MixerGachas = "mixer_gachas";
            public const string RareTypeCostMap = "rare_type_cost_map";
            public const string RareTypeWillExchangeCountMap = "rare_type_will_exchange_count_map";
        }

        public BeforeExchangeConfirmResponse()
        {
        }

        public List<UserMixerGacha> MixerGachas { get; private set; }
        public Dictionary<RareType, int> RareTypeCostMap { get; private set; }
        public Dictionary<RareType, int> RareTypeWillExchangeCountMap { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            MixerGachas = Entity.ConvertToList<UserMixerGacha>(dictionary.GetValue(ValueKey.MixerGachas));

            var rareTypeCostMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.RareTypeCostMap);
            // Keys are parsed as decimal ints and cast to RareType without validation, so an
            // unnamed number still becomes a key. Keys "1" and "01" collide and make ToDictionary
            // throw, and a null value becomes 0.
            RareTypeCostMap = rareTypeCostMap.ToDictionary(a => (RareType)Convert.ToInt32(a.Key), a => Convert.ToInt32(a.Value));
            RareTypeWillExchangeCountMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.RareTypeWillExchangeCountMap).ToDictionary(a => (RareType)Convert.ToInt32(a.Key), a => Convert.ToInt32(a.Value));
        }
    }
}
