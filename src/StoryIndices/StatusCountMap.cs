using System.Collections.Generic;
using System.Linq;

namespace Lorderix.StoryIndices
{
    /// <summary>
    /// Story counts by status, from a server map whose keys are the Status ints as strings.
    /// </summary>
    public class StatusCountMap
    {
        private readonly Dictionary<Status, int> _counts;

        public StatusCountMap(Dictionary<string, object> countsByStatus)
        {
            _counts = new Dictionary<Status, int>();
            if (countsByStatus == null)
            {
                return;
            }
            foreach (var pair in countsByStatus)
            {
                _counts[(Status)System.Convert.ToInt32(pair.Key)] = System.Convert.ToInt32(pair.Value);
            }
        }

        public int UnlockedAndUnreadCount => GetCount(Status.UnlockedAndUnread);

        public bool IsEmpty => TotalCount == 0;

        /// <summary>
        /// Read stories over all stories, e.g. "3/10".
        /// </summary>
        public string Text => GetCount(Status.Read) + "/" + TotalCount;

        private int TotalCount => _counts.Values.Sum();

        private int GetCount(Status status)
        {
            int count;
            return _counts.TryGetValue(status, out count) ? count : 0;
        }
    }
}
