// Stand-in of UnityEngine.AssetBundle, AssetBundleManifest and AssetBundleRequest (engine stand-in): a bundle is the
// JSON "bundle document" the asset host serves, either
//   {"manifest": {"bundles": [{"name": "...", "hash": "<32 hex>", "dependencies": ["...", ...]}]}}  or
//   {"assets": [{"name": "<asset path or name>", "text": "<text or null>"}]}  (or "base64": "<data>" instead of text).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private class Entry
        {
            public string Name;
            public byte[] Bytes;
        }

        private AssetBundleManifest _manifest;
        private List<Entry> _assets = new List<Entry>();
        private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        private AssetBundle()
        {
        }

        // Null when the bytes are not a bundle document.
        internal static AssetBundle Read(byte[] data, string url)
        {
            try
            {
                using (var doc = JsonDocument.Parse(data ?? new byte[0]))
                {
                    var root = doc.RootElement;
                    var bundle = new AssetBundle { name = Path.GetFileName(url ?? "") };
                    JsonElement manifest, assets;
                    if (root.TryGetProperty("manifest", out manifest))
                    {
                        bundle._manifest = AssetBundleManifest.Read(manifest);
                        bundle._assets.Add(new Entry { Name = "assetbundlemanifest" });
                        return bundle;
                    }
                    if (!root.TryGetProperty("assets", out assets))
                    {
                        return null;
                    }
                    foreach (var a in assets.EnumerateArray())
                    {
                        var entry = new Entry { Name = a.GetProperty("name").GetString() };
                        JsonElement value;
                        if (a.TryGetProperty("base64", out value) && value.ValueKind == JsonValueKind.String)
                        {
                            entry.Bytes = Convert.FromBase64String(value.GetString());
                        }
                        else if (a.TryGetProperty("text", out value) && value.ValueKind == JsonValueKind.String)
                        {
                            entry.Bytes = Encoding.UTF8.GetBytes(value.GetString());
                        }
                        bundle._assets.Add(entry);
                    }
                    return bundle;
                }
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidOperationException || e is KeyNotFoundException)
            {
                return null;
            }
        }

        public string[] GetAllAssetNames()
        {
            return _assets.Select(a => a.Name).ToArray();
        }

        // The name matches exactly, or (ignoring case) the whole path or the file name with or without extension.
        private Entry Find(string name)
        {
            // A null name gives null here, unlike Unity, which throws when the name is null or
            // empty.
            if (name == null)
            {
                return null;
            }
            return _assets.FirstOrDefault(a => a.Name == name)
                ?? _assets.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? _assets.FirstOrDefault(a => string.Equals(Path.GetFileName(a.Name), name, StringComparison.OrdinalIgnoreCase))
                ?? _assets.FirstOrDefault(a => string.Equals(Path.GetFileNameWithoutExtension(a.Name), name, StringComparison.OrdinalIgnoreCase));
        }

        // Text for a TextAsset; a blank placeholder for art and sound (sized from the data when it has any);
        // a placeholder prefab for a GameObject or a component on it. The same object again for the same asking.
        public Object LoadAsset(string name, Type type)
        {
            // For a manifest bundle the name is ignored, so any name gives the manifest when the
            // type fits; in Unity, a name that matches no asset gives null.
            if (_manifest != null)
            {
                return type.IsAssignableFrom(typeof(AssetBundleManifest)) ? _manifest : null;
            }
            var entry = Find(name);
            if (entry == null)
            {
                return null;
            }
            Object asset;
            var key = entry.Name + "|" + type.FullName;
            if (_loaded.TryGetValue(key, out asset))
            {
                return asset;
            }
            var assetName = Path.GetFileNameWithoutExtension(entry.Name);
            if (type.IsAssignableFrom(typeof(TextAsset)) && entry.Bytes != null)
            {
                asset = new TextAsset(entry.Bytes);
            }
            else if ((type == typeof(Texture2D) || type == typeof(Texture)) && entry.Bytes != null)
            {
                asset = Texture2D.FromBytes(entry.Bytes);
            }
            else if (type == typeof(AudioClip) && entry.Bytes != null)
            {
                asset = AudioClip.FromBytes(entry.Bytes);
            }
            else if (type == typeof(GameObject))
            {
                asset = Placeholders.Create(assetName);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                asset = Placeholders.Create(assetName).GetComponent(type);
            }
            else
            {
                asset = Placeholders.Blank(type, assetName);
            }
            if (asset != null)
            {
                asset.name = assetName;
                _loaded[key] = asset;
            }
            return asset;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            return new AssetBundleRequest(LoadAsset(name, type));
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            return LoadAssetAsync(name, typeof(T));
        }

        /// <summary>
        /// The argument is ignored. Objects already handed out stay alive, unlike Unity, where true
        /// destroys them; only this bundle's lookups are emptied.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            _assets = new List<Entry>();
            _loaded.Clear();
            _manifest = null;
        }
    }

    public class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, Hash128> _hashes = new Dictionary<string, Hash128>();
        private readonly Dictionary<string, string[]> _dependencies = new Dictionary<string, string[]>();
        private readonly List<string> _names = new List<string>();
        private readonly List<string> _withVariant = new List<string>();

        private AssetBundleManifest()
        {
        }

        internal static AssetBundleManifest Read(JsonElement manifest)
        {
            var m = new AssetBundleManifest { name = "AssetBundleManifest" };
            foreach (var b in manifest.GetProperty("bundles").EnumerateArray())
            {
                var bundleName = b.GetProperty("name").GetString();
                JsonElement hash, dependencies;
                m._names.Add(bundleName);
                JsonElement variant;
                if (b.TryGetProperty("variant", out variant) && !string.IsNullOrEmpty(variant.GetString()))
                {
                    m._withVariant.Add(bundleName);
                }
                m._hashes[bundleName] = Hash128.Parse(b.TryGetProperty("hash", out hash) ? hash.GetString() : null);
                m._dependencies[bundleName] = b.TryGetProperty("dependencies", out dependencies) && dependencies.ValueKind == JsonValueKind.Array
                    ? dependencies.EnumerateArray().Select(d => d.GetString()).ToArray()
                    : new string[0];
            }
            return m;
        }

        public string[] GetAllAssetBundles()
        {
            return _names.ToArray();
        }

        // Bundles the document marks with a "variant" (named "<name>.<variant>").
        public string[] GetAllAssetBundlesWithVariant()
        {
            return _withVariant.ToArray();
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            Hash128 hash;
            return _hashes.TryGetValue(assetBundleName, out hash) ? hash : new Hash128();
        }

        /// <summary>
        /// Private in this stub, while Unity's AssetBundleManifest offers it publicly.
        /// </summary>
        private string[] GetDirectDependencies(string assetBundleName)
        {
            string[] direct;
            return _dependencies.TryGetValue(assetBundleName, out direct) ? (string[])direct.Clone() : new string[0];
        }

        // Every bundle reached through the dependencies, each once, the bundle itself excluded.
        public string[] GetAllDependencies(string assetBundleName)
        {
            var result = new List<string>();
            var pending = new Stack<string>(GetDirectDependencies(assetBundleName).Reverse());
            while (pending.Count > 0)
            {
                var next = pending.Pop();
                if (next == assetBundleName || result.Contains(next))
                {
                    continue;
                }
                result.Add(next);
                foreach (var d in GetDirectDependencies(next).Reverse())
                {
                    pending.Push(d);
                }
            }
            return result.ToArray();
        }
    }

    // The load finishes at once: nothing needs decoding.
    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
            Complete();
        }

        public Object asset { get; private set; }
    }
}
