// Stand-in of UnityEngine.Hash128 (engine stand-in): a 128-bit hash written as 32 hex digits.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Hash128 : IEquatable<Hash128>
    {
        private ulong _high;
        private ulong _low;

        // Reads up to 32 hex digits (missing digits count as 0); anything unreadable gives the invalid hash.
        public static Hash128 Parse(string hashString)
        {
            var h = new Hash128();
            var s = (hashString ?? "").Trim().PadRight(32, '0');
            if (s.Length > 32
                || !ulong.TryParse(s.Substring(0, 16), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out h._high)
                || !ulong.TryParse(s.Substring(16, 16), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out h._low))
            {
                return new Hash128();
            }
            return h;
        }

        public override string ToString() { return _high.ToString("x16") + _low.ToString("x16"); }

        public bool Equals(Hash128 other) { return _high == other._high && _low == other._low; }
        public override bool Equals(object obj) { return obj is Hash128 h && Equals(h); }
        public override int GetHashCode() { return HashCode.Combine(_high, _low); }
    }
}
