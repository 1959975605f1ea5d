// Stand-in of the game's asset host: the manifest bundle and the bundle documents (the small JSON form the
// engine stand-in's AssetBundle reads) built from GameServerData/assets.json, and plain web files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
    sealed class AssetHost
    {
        readonly Dictionary<string, byte[]> _documents = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Dictionary<string, object>> _webFiles = new Dictionary<string, Dictionary<string, object>>();

        public AssetHost(string file)
        {
            var seed = State.ReadMap(file);
            Version = Convert.ToInt64(seed["asset_bundle_version"]);

            var manifest = new List<(string name, string hash, List<object> dependencies)>();
            foreach (var bundle in State.Rows(seed, "bundles"))
            {
                var name = (string)bundle["name"];
                var document = Document(writer =>
                {
                    writer.WriteStartArray("assets");
                    foreach (var asset in State.Rows(bundle, "assets"))
                    {
                        writer.WriteStartObject();
                        writer.WriteString("name", (string)asset["name"]);
                        if (asset.ContainsKey("base64"))
                        {
                            writer.WriteString("base64", (string)asset["base64"]);
                        }
                        else
                        {
                            writer.WriteString("text", asset.ContainsKey("text") ? (string)asset["text"] : null);
                        }
                        writer.WriteEndObject();
                    }
                    writer.WriteEndArray();
                });
                _documents.Add(name, document);
                var hash = BitConverter.ToString(MD5.HashData(document)).Replace("-", string.Empty).ToLowerInvariant();
                manifest.Add((name, hash, bundle.ContainsKey("dependencies") ? (List<object>)bundle["dependencies"] : new List<object>()));
            }

            _documents.Add(ManifestName, Document(writer =>
            {
                writer.WriteStartObject("manifest");
                writer.WriteStartArray("bundles");
                foreach (var entry in manifest)
                {
                    writer.WriteStartObject();
                    writer.WriteString("name", entry.name);
                    writer.WriteString("hash", entry.hash);
                    writer.WriteStartArray("dependencies");
                    foreach (var dependency in entry.dependencies)
                    {
                        writer.WriteStringValue((string)dependency);
                    }
                    writer.WriteEndArray();
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
                writer.WriteEndObject();
            }));

            foreach (var web in State.Rows(seed, "web"))
            {
                _webFiles[(string)web["path"]] = web;
            }
        }

        /// <summary>asset_bundle_version; the manifest is served as android/android_&lt;version&gt;.</summary>
        public long Version { get; }

        string ManifestName { get { return "android_" + Version; } }

        /// <summary>
        /// A document under &lt;asset base&gt;/android/: the manifest (also under a later version's name, as the
        /// server may hand out a raised minimum) or a bundle by its raw name.
        /// </summary>
        public bool TryGetDocument(string name, out byte[] document)
        {
            long version;
            if (name.StartsWith("android_") && long.TryParse(name.Substring("android_".Length), out version) && version > Version)
            {
                name = ManifestName;
            }
            return _documents.TryGetValue(name, out document);
        }

        public bool TryGetWebFile(string path, out byte[] body, out string contentType)
        {
            Dictionary<string, object> file;
            if (!_webFiles.TryGetValue(path, out file))
            {
                body = null;
                contentType = null;
                return false;
            }
            body = file.ContainsKey("base64")
                ? Convert.FromBase64String((string)file["base64"])
                : System.Text.Encoding.UTF8.GetBytes((string)file["text"]);
            contentType = file.ContainsKey("content_type") ? (string)file["content_type"] : "application/octet-stream";
            return true;
        }

        static byte[] Document(Action<Utf8JsonWriter> body)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    writer.WriteStartObject();
                    body(writer);
                    writer.WriteEndObject();
                }
                return stream.ToArray();
            }
        }
    }
}
