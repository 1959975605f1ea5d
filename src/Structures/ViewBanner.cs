/*
 * Holds a banner with a countdown. The remaining seconds from the response are stored along with
 * the moment they arrived, and CurrentRemainingSeconds subtracts the real time that has passed
 * since then.
 */
namespace Lorderix.Structures
{
    public class ViewBanner : Entity
    {
        private static class ValueKey
        {
            public const string Banner = "banner";
            public const string Limited = "limited";
            public const string RemainingSeconds = "remaining_seconds";
        }

        public Banner Banner { get; private set; }
        public bool Limited { get; private set; }

        private float _recievedResponseTime;
        private int _remainingSeconds;

        public int CurrentRemainingSeconds
        {
            get
            {
                // Real time since startup is unaffected by the time scale, and the gap is cut down
                // to whole seconds by the int cast. Example: with 300 seconds received and 42.7
                // seconds passed, the result is 300 - 42 = 258, and it never drops below 0.
                var delta = UnityEngine.Time.realtimeSinceStartup - _recievedResponseTime;
                return System.Math.Max(_remainingSeconds - (int) delta, 0);
            }
        }

        public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            // A missing or non-positive value leaves both fields at their defaults, so the
            // countdown reads 0.
            if (dictionary.ContainsKey(ValueKey.RemainingSeconds) && dictionary.GetValue<int>(ValueKey.RemainingSeconds) > 0)
            {
                _recievedResponseTime = UnityEngine.Time.realtimeSinceStartup;
                _remainingSeconds = dictionary.GetValue<int>(ValueKey.RemainingSeconds);
            }

            Banner = ConvertTo<Banner>(dictionary.GetValue(ValueKey.Banner));
            Limited = dictionary.GetValue<bool>(ValueKey.Limited, false);
        }
    }
}
