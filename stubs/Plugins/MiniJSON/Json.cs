// Stand-in for MiniJSON (Json.Serialize / Json.Deserialize), over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    /// <summary>
    /// Objects read as Dictionary&lt;string,object&gt;, arrays as List&lt;object&gt;, integral numbers as
    /// long, other numbers as double. Invalid JSON reads as null.
    /// </summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                // JsonDocument.Parse rejects any text after the first value, so input with
                // trailing characters reads as null in this stub, whereas MiniJSON returns the
                // first value and ignores the rest.
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return Read(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var map = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        map[p.Name] = Read(p.Value);
                    }
                    return map;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(Read(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l))
                    {
                        return l;
                    }
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        public static string Serialize(object obj)
        {
            var sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object o)
        {
            if (o == null)
            {
                sb.Append("null");
            }
            else if (o is string || o is char)
            {
                WriteString(sb, o.ToString());
            }
            else if (o is bool)
            {
                sb.Append((bool)o ? "true" : "false");
            }
            else if (o is IDictionary)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry e in (IDictionary)o)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    WriteString(sb, Convert.ToString(e.Key, CultureInfo.InvariantCulture));
                    sb.Append(':');
                    Write(sb, e.Value);
                }
                sb.Append('}');
            }
            else if (o is IEnumerable)
            {
                sb.Append('[');
                bool first = true;
                foreach (object e in (IEnumerable)o)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    Write(sb, e);
                }
                sb.Append(']');
            }
            else if (o is float)
            {
                sb.Append(((float)o).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (o is double)
            {
                sb.Append(((double)o).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong || o is decimal)
            {
                sb.Append(Convert.ToString(o, CultureInfo.InvariantCulture));
            }
            else
            {
                WriteString(sb, o.ToString());
            }
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
