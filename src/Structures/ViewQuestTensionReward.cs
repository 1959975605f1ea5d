/*
 * Describes the rewards for one tension range of a quest. It holds a range id, the range bounds
 * RangeMin and RangeMax, and the ViewContent list given for that range. All values are read
 * directly in Initialize.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix.Structures
{
    public class ViewQuestTensionReward : Entity
    {
        private static class ValueKey
        {
            public const string RangeId = "range_id";
            public const string RangeMin = "range_min";
            public const string RangeMax = "range_max";
            public const string Contents = "view_contents";
        }

        public int RangeId { get; private set; }

        public int RangeMin { get; private set; }

        public int RangeMax { get; private set; }

        public List<ViewContent> Contents { get; private set; }

        public override void Initialize(Dictionary<string, object> dictionary)
        {
            RangeId = dictionary.GetValue<int>(ValueKey.RangeId);
            RangeMin = dictionary.GetValue<int>(ValueKey.RangeMin);
            RangeMax = dictionary.GetValue<int>(ValueKey.RangeMax);
            Contents = ConvertToList<ViewContent>(dictionary.GetValue(ValueKey.Contents));
        }
    }
}
