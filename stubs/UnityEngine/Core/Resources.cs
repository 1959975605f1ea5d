// Stand-in of UnityEngine.Resources, ResourceRequest, TextAsset and ScriptableObject: files under <output>/Resources, JSON for ScriptableObjects, placeholders for art and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes ?? new byte[0];
        }

        public byte[] bytes
        {
            get { return _bytes; }
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(_bytes).TrimStart('\uFEFF'); }
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            // Unity calls Awake and OnEnable on a new instance; this stub only constructs it.
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            o._name = "";
            return o;
        }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        private readonly Object _asset;

        internal ResourceRequest(Object asset)
        {
            _asset = asset;
            // The request is already complete when it is returned, while in Unity it finishes on a
            // later frame.
            Complete();
        }

        public Object asset
        {
            get { return _asset; }
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        internal static void ClearCache()
        {
            Cache.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = systemTypeInstance.FullName + ":" + path;
            Object cached;
            if (Cache.TryGetValue(key, out cached) && Object.IsAlive(cached))
            {
                return cached;
            }
            var asset = LoadUncached(path, systemTypeInstance);
            if (!ReferenceEquals(asset, null))
            {
                Cache[key] = asset;
            }
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            return new ResourceRequest(Load(path, type));
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here, and the operation is just marked complete; Unity frees
            // assets that nothing refers to.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        private static Object LoadUncached(string path, Type type)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            var file = FindFile(path);
            var name = Path.GetFileName(path);
            // For a GameObject or component type, a placeholder is returned whether or not a file
            // exists, where Unity returns null for a path with no asset.
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = Placeholders.Create(name);
                return type == typeof(GameObject) ? (Object)prefab : prefab.GetComponent(type);
            }
            // Art types likewise get a blank placeholder without any file.
            if (Serialization.IsArt(type))
            {
                return Placeholders.Blank(type, name);
            }
            if (file == null)
            {
                return null;
            }
            // The file is parsed as JSON naming field values, unlike the serialized asset data
            // Unity loads.
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var so = ScriptableObject.CreateInstance(type);
                so._name = name;
                using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    FromJson(so, doc.RootElement);
                }
                Serialization.Fill(so, null, new List<Type> { type });
                return so;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var text = new TextAsset(File.ReadAllBytes(file));
                text._name = name;
                return text;
            }
            return null;
        }

        private static string FindFile(string path)
        {
            var root = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists(root))
            {
                return null;
            }
            foreach (var file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
            {
                if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                var relative = Path.GetRelativePath(root, file).Replace('\\', '/');
                var withoutExtension = Path.ChangeExtension(relative, null);
                if (string.Equals(withoutExtension, path, StringComparison.OrdinalIgnoreCase))
                {
                    return file;
                }
            }
            return null;
        }

        // Sets the serialized fields (public or [SerializeField]) named by the JSON object's keys.
        private static void FromJson(object target, JsonElement json)
        {
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (Serialization.IsEngineType(t))
                {
                    continue;
                }
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    JsonElement value;
                    if (Serialization.IsSerialized(f) && json.TryGetProperty(f.Name, out value))
                    {
                        f.SetValue(target, Convert(value, f.FieldType));
                    }
                }
            }
        }

        private static object Convert(JsonElement json, Type type)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            }
            if (type == typeof(bool))
            {
                return json.GetBoolean();
            }
            if (type.IsEnum)
            {
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return System.Convert.ChangeType(json.GetDouble(), type);
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (var item in json.EnumerateArray())
                {
                    items.Add(Convert(item, elementType));
                }
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(elementType, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            var instance = Serialization.NewInstance(type);
            FromJson(instance, json);
            return instance;
        }
    }
}
