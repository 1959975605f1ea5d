/*
 * Reads loosely typed string-keyed dictionaries, such as parsed data, as typed values,
 * dictionaries and lists, and adds merge and random-pick helpers. Every typed read goes through
 * Cast. Cast returns a value unchanged when it already has the target type and otherwise converts
 * it with Convert.ChangeType.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Lorderix
{
    public static class DictionaryExtentions
    {
        public static object GetValue(this Dictionary<string, object> dict, string key)
        {
            if (dict.TryGetValue(key, out var result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Each key and value passes through Cast. If two string keys convert to the same K, for
        /// example "1" and "01" as int, Add throws ArgumentException.
        /// </summary>
        public static Dictionary<K, V> ConvertToDictionary<K, V>(this Dictionary<string, object> dict)
        {
            var ret = new Dictionary<K, V>(dict.Count);
            foreach (var elem in dict)
            {
                ret.Add(Cast<K>(elem.Key), Cast<V>(elem.Value));
            }
            return ret;
        }

        /// <summary>
        /// A missing key gives default(T), and so does a key stored with null, because Cast maps
        /// null to default.
        /// </summary>
        public static T GetValue<T>(this Dictionary<string, object> dict, string key)
        {
            if (dict.TryGetValue(key, out var value))
            {
                return Cast<T>(value);
            }
            return default;
        }

        /// <summary>
        /// Unlike the overload above, a key that is present with a null value also yields
        /// defaultValue.
        /// </summary>
        public static T GetValue<T>(this Dictionary<string, object> dict, string key, T defaultValue)
        {
            if (dict.TryGetValue(key, out var value) && value != null)
            {
                return Cast<T>(value);
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns null when the key is missing or holds null. A non-enumerable value makes the
        /// IEnumerable cast throw, and a string value is enumerated as its characters.
        /// </summary>
        public static List<T> TryGetList<T>(this Dictionary<string, object> dict, string key)
        {
            var tmp = (IEnumerable)dict.GetValue(key);
            if (tmp == null) return null;

            var ret = new List<T>();
            foreach (var elem in tmp)
            {
                ret.Add(Cast<T>(elem));
            }
            return ret;
        }

        public static List<T> GetList<T>(this Dictionary<string, object> dict, string key)
        {
            var tmp = dict.TryGetList<T>(key);
            if (tmp == null) return new List<T>();
            return tmp;
        }

        /// <summary>
        /// Existing entries win: the value is added only when the key is absent, so nothing is
        /// overwritten.
        /// </summary>
        public static void Merge<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, value);
            }
        }
        public static void Merge<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> addDictionary)
        {
            foreach (var pair in addDictionary)
            {
                dictionary.Merge(pair.Key, pair.Value);
            }
        }

        public static TValue ElementAtRandom<TKey, TValue>(this Dictionary<TKey, TValue> self)
        {
            // Range with int arguments excludes the max, so indices run from 0 to Count-1. On an
            // empty dictionary Range returns 0 and ElementAt throws.
            return self.ElementAt(UnityEngine.Random.Range(0, self.Count)).Value;
        }

        /// <summary>
        /// A value that is not already T must be IConvertible, or ChangeType throws. ChangeType
        /// uses the current culture, so converting "1.5" to double depends on it.
        /// </summary>
        static T Cast<T>(object obj)
        {
            if (obj == null) return default;
            return obj is T ? (T)obj : (T)Convert.ChangeType(obj, typeof(T));
        }
    }
}
