/*
 * Reads the mixer gacha listing into a list of user mixer gachas and a cost map keyed by RareType.
 * It converts the same way as the confirmation response but without the exchange-count map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorderix.Cards;

namespace Lorderix.API.MixerGachas
{
    public class GetMixerGachasResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string MixerGachas = "mixer_gachas";
            public const string RareTypeCostMap = "rare_type_cost_map";
        }

        public GetMixerGachasResponse()
        {
        }

        public List<UserMixerGacha> MixerGachas { get; private set; }
        public Dictionary<RareType, int> RareTypeCostMap { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            MixerGachas = Entity.ConvertToList<UserMixerGacha>(dictionary.GetValue(ValueKey.MixerGachas));
            var rareTypeCostMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.RareTypeCostMap);
            // Each string key is parsed as an int and cast to RareType unchecked, e.g. {"3": 500}
            // becomes RareType 3 mapped to 500. Duplicate numeric keys make ToDictionary throw.
            RareTypeCostMap = rareTypeCostMap.ToDictionary(a => (RareType)Convert.ToInt32(a.Key), a => Convert.ToInt32(a.Value));
        }
    }
}
