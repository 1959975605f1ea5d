// Stand-in for MsgPack's BoxingPacker (msgpack-cli), handing on to the MessagePack 2.5 package.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MessagePack;

namespace MsgPack
{
    /// <summary>
    /// Packs a graph of dictionaries, lists and primitives, and unpacks one msgpack object into
    /// Dictionary&lt;string,object&gt;, List&lt;object&gt;, int (long when it does not fit), double/float,
    /// string, bool, byte[] and null. Bytes after the first object are ignored.
    /// </summary>
    public class BoxingPacker
    {
        public byte[] Pack(object o)
        {
            return MessagePackSerializer.Serialize<object>(ToWire(o), MessagePackSerializerOptions.Standard);
        }

        public object Unpack(byte[] buf)
        {
            if (buf == null || buf.Length == 0)
            {
                return null;
            }
            int read;
            object o = MessagePackSerializer.Deserialize<object>(new ReadOnlyMemory<byte>(buf), MessagePackSerializerOptions.Standard, out read);
            return FromWire(o);
        }

        static object ToWire(object o)
        {
            if (o == null || o is string || o is byte[])
            {
                return o;
            }
            if (o is Enum)
            {
                long v = Convert.ToInt64(o, CultureInfo.InvariantCulture);
                return (v >= int.MinValue && v <= int.MaxValue) ? (object)(int)v : v;
            }
            IDictionary d = o as IDictionary;
            if (d != null)
            {
                var map = new Dictionary<object, object>();
                foreach (DictionaryEntry e in d)
                {
                    map[e.Key] = ToWire(e.Value);
                }
                return map;
            }
            IEnumerable list = o as IEnumerable;
            if (list != null)
            {
                var items = new List<object>();
                foreach (object e in list)
                {
                    items.Add(ToWire(e));
                }
                return items;
            }
            return o;
        }

        static object FromWire(object o)
        {
            if (o == null || o is string || o is byte[] || o is bool || o is float || o is double)
            {
                return o;
            }
            IDictionary d = o as IDictionary;
            if (d != null)
            {
                var map = new Dictionary<string, object>();
                foreach (DictionaryEntry e in d)
                {
                    map[Convert.ToString(e.Key, CultureInfo.InvariantCulture)] = FromWire(e.Value);
                }
                return map;
            }
            object[] array = o as object[];
            if (array != null)
            {
                var list = new List<object>(array.Length);
                foreach (object e in array)
                {
                    list.Add(FromWire(e));
                }
                return list;
            }
            if (o is ulong && (ulong)o > long.MaxValue)
            {
                return o;
            }
            if (o is byte || o is sbyte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong)
            {
                long v = Convert.ToInt64(o, CultureInfo.InvariantCulture);
                return (v >= int.MinValue && v <= int.MaxValue) ? (object)(int)v : v;
            }
            return o;
        }
    }
}
