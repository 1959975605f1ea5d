// Stand-in of the game's server: MessagePack maps both ways, in the client's shapes (string-keyed maps,
// lists, Int32 when it fits, old-spec strings).
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MessagePack;

namespace GameServer
{
    static class Wire
    {
        public static byte[] Pack(object value)
        {
            var buffer = new ArrayBufferWriter<byte>();
            var writer = new MessagePackWriter(buffer) { OldSpec = true };
            Write(ref writer, value);
            writer.Flush();
            return buffer.WrittenSpan.ToArray();
        }

        static void Write(ref MessagePackWriter writer, object value)
        {
            switch (value)
            {
                case null: writer.WriteNil(); break;
                case bool b: writer.Write(b); break;
                case int i: writer.Write(i); break;
                case long l: writer.Write(l); break;
                case double d: writer.Write(d); break;
                case float f: writer.Write(f); break;
                case string s: writer.Write(s); break;
                case IDictionary map:
                    writer.WriteMapHeader(map.Count);
                    foreach (DictionaryEntry entry in map)
                    {
                        writer.Write(entry.Key.ToString());
                        Write(ref writer, entry.Value);
                    }
                    break;
                case IEnumerable list:
                    var items = new List<object>();
                    foreach (var item in list)
                    {
                        items.Add(item);
                    }
                    writer.WriteArrayHeader(items.Count);
                    foreach (var item in items)
                    {
                        Write(ref writer, item);
                    }
                    break;
                default:
                    throw new NotSupportedException("cannot pack " + value.GetType());
            }
        }

        /// <summary>Reads one object; bytes after it (the client's zero padding) are ignored.</summary>
        public static object Unpack(byte[] data)
        {
            var reader = new MessagePackReader(data);
            return Read(ref reader);
        }

        static object Read(ref MessagePackReader reader)
        {
            switch (reader.NextMessagePackType)
            {
                case MessagePackType.Nil:
                    reader.ReadNil();
                    return null;
                case MessagePackType.Boolean:
                    return reader.ReadBoolean();
                case MessagePackType.Integer:
                    if (reader.NextCode == MessagePackCode.UInt64)
                    {
                        return (long)reader.ReadUInt64();
                    }
                    var l = reader.ReadInt64();
                    return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                case MessagePackType.Float:
                    return reader.ReadDouble();
                case MessagePackType.String:
                    return reader.ReadString();
                case MessagePackType.Binary:
                    return Encoding.UTF8.GetString(reader.ReadBytes().Value.ToArray());
                case MessagePackType.Array:
                    var count = reader.ReadArrayHeader();
                    var list = new List<object>(count);
                    for (var i = 0; i < count; i++)
                    {
                        list.Add(Read(ref reader));
                    }
                    return list;
                case MessagePackType.Map:
                    var size = reader.ReadMapHeader();
                    var map = new Dictionary<string, object>(size);
                    for (var i = 0; i < size; i++)
                    {
                        var key = Read(ref reader);
                        map[Convert.ToString(key, System.Globalization.CultureInfo.InvariantCulture)] = Read(ref reader);
                    }
                    return map;
                default:
                    reader.Skip();
                    return null;
            }
        }
    }
}
