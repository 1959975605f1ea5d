// Stand-in of the game's server and asset host, on loopback only. It is NOT the real server.
//
// It speaks the client's wire protocol (shared/notes/server-api.md §1): the form/query fields ec, ep, ck;
// ec = AES-256-CBC(key file's key and IV, client id); ep = AES-256-CBC(SHA256(client id) when ck=true,
// else SHA256(unique_key), IV, MessagePack map); URL-safe or standard base64 in, standard base64 out,
// always HTTP 200 with app_status_code in the reply map. Replies are computed from the in-memory State
// seeded from GameServerData/*.json (Endpoints.cs); unknown paths answer app_status_code 1 with a message.
// As asset host it serves the manifest and bundle documents listed in GameServerData/assets.json
// (AssetHost.cs) under <root>assets/android/, and plain web files under <root>web/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public sealed partial class Server : IDisposable
    {
        static Server _running;

        readonly HttpListener _listener = new HttpListener();
        readonly Thread _thread;
        readonly byte[] _key;
        readonly byte[] _iv;
        readonly string _apiPath;
        readonly string _root;
        readonly AssetHost _assets;

        public string BaseUrl { get; }
        public State State { get; }
        public List<Request> Requests { get; } = new List<Request>();

        /// <summary>
        /// Starts listening on the loopback address of baseUrl (default: _APIBaseURL of the AppConfig.json
        /// beside the program). A server started before is stopped first: only one runs at a time.
        /// </summary>
        public static Server Start(string baseUrl = null, string keyFile = null)
        {
            if (_running != null)
            {
                _running.Dispose();
            }
            var dir = AppContext.BaseDirectory;
            if (baseUrl == null)
            {
                var config = File.ReadAllText(Path.Combine(dir, "Resources", "Configs", "AppConfig.json"));
                using (var doc = JsonDocument.Parse(config))
                {
                    baseUrl = doc.RootElement.GetProperty("_APIBaseURL").GetString();
                }
            }
            keyFile = keyFile ?? Path.Combine(dir, "Resources", "GameKit", "Prefabs", "Services", "logo");
            var dataDir = Path.Combine(dir, "GameServerData");
            if (!Directory.Exists(dataDir))
            {
                dataDir = Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "GameServerData");
            }
            _running = new Server(baseUrl, File.ReadAllBytes(keyFile), dataDir);
            return _running;
        }

        Server(string baseUrl, byte[] keyFile, string dataDir)
        {
            var uri = new Uri(baseUrl);
            if (!uri.IsLoopback)
            {
                throw new ArgumentException("the stand-in server listens on loopback only: " + baseUrl);
            }
            BaseUrl = baseUrl;
            _key = Convert.FromBase64String(Encoding.UTF8.GetString(keyFile, 3212, 44));
            _iv = Convert.FromBase64String(Encoding.UTF8.GetString(keyFile, 3300, 24));
            _root = uri.Scheme + "://" + uri.Host + ":" + uri.Port + "/";
            _apiPath = uri.AbsolutePath.EndsWith("/") ? uri.AbsolutePath : uri.AbsolutePath + "/";
            State = State.Load(dataDir);
            _assets = new AssetHost(Path.Combine(dataDir, "assets.json"));

            _listener.Prefixes.Add(_root);
            _listener.Start();
            _thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            _thread.Start();
        }

        public void Dispose()
        {
            if (_running == this)
            {
                _running = null;
            }
            if (_listener.IsListening)
            {
                _listener.Stop();
                _listener.Close();
                _thread.Join(2000);
            }
        }

        string AssetBaseUrl { get { return _root + "assets/"; } }
        string WebBaseUrl { get { return _root + "web/"; } }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[GameServer] " + e);
                    try { Send(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            var path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            if (path.StartsWith(_apiPath) || path + "/" == _apiPath)
            {
                HandleApi(context, path.Length > _apiPath.Length ? path.Substring(_apiPath.Length) : "");
                return;
            }
            byte[] body;
            string type;
            if (path.StartsWith("/assets/android/") && _assets.TryGetDocument(path.Substring("/assets/android/".Length), out body))
            {
                Send(context, 200, "application/json", body);
            }
            else if (path.StartsWith("/web/") && _assets.TryGetWebFile(path.Substring("/web/".Length), out body, out type))
            {
                Send(context, 200, type, body);
            }
            else
            {
                Send(context, 404, "text/plain", Encoding.UTF8.GetBytes(path + " is not served"));
            }
        }

        void HandleApi(HttpListenerContext context, string route)
        {
            var http = context.Request;
            string form;
            if (http.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(http.InputStream, Encoding.UTF8))
                {
                    form = reader.ReadToEnd();
                }
            }
            else
            {
                form = http.Url.Query.TrimStart('?');
            }
            var fields = ParseForm(form);
            if (!fields.ContainsKey("ec"))
            {
                Send(context, 400, "text/plain", Encoding.UTF8.GetBytes("no ec field"));
                return;
            }

            string clientId;
            byte[] secret;
            Dictionary<string, object> parameters;
            bool ck = fields.ContainsKey("ck") && fields["ck"] == "true";
            try
            {
                clientId = Encoding.UTF8.GetString(Decrypt(_key, FromBase64(fields["ec"])));
                string seed;
                lock (State)
                {
                    seed = ck ? clientId : State.UniqueKeyOf(clientId);
                }
                using (var sha = SHA256.Create())
                {
                    secret = sha.ComputeHash(Encoding.UTF8.GetBytes(seed.Replace("\0", string.Empty)));
                }
                parameters = fields.ContainsKey("ep")
                    ? Wire.Unpack(Decrypt(secret, FromBase64(fields["ep"]))) as Dictionary<string, object>
                    : null;
            }
            catch (Exception e)
            {
                Send(context, 400, "text/plain", Encoding.UTF8.GetBytes("cannot decode the request: " + e.Message));
                return;
            }

            string version;
            fields.TryGetValue("version", out version);
            var request = new Request(route.Trim('/'), http.HttpMethod, parameters ?? new Dictionary<string, object>(), clientId, ck, version);
            lock (Requests)
            {
                Requests.Add(request);
            }

            Dictionary<string, object> reply;
            lock (State)
            {
                try
                {
                    reply = Answer(request);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[GameServer] " + request.Path + ": " + e);
                    reply = Error(request.Path + " failed in the stand-in server: " + e.Message);
                }
            }
            var encrypted = Encrypt(secret, Wire.Pack(reply));
            Send(context, 200, "text/plain", Encoding.ASCII.GetBytes(Convert.ToBase64String(encrypted)));
        }

        static void Send(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            // Each answer closes its connection, so the client never reuses one the listener has already dropped.
            response.KeepAlive = false;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        static Dictionary<string, string> ParseForm(string form)
        {
            var fields = new Dictionary<string, string>();
            foreach (var pair in form.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                var eq = pair.IndexOf('=');
                var key = eq < 0 ? pair : pair.Substring(0, eq);
                var value = eq < 0 ? "" : pair.Substring(eq + 1);
                fields[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
            return fields;
        }

        /// <summary>
        /// Accepts URL-safe and standard base64, with or without padding (a '+' turned into ' ' by form
        /// decoding is put back).
        /// </summary>
        static byte[] FromBase64(string text)
        {
            var s = text.Trim().Replace(' ', '+').Replace('-', '+').Replace('_', '/');
            while (s.Length % 4 != 0)
            {
                s += "=";
            }
            return Convert.FromBase64String(s);
        }

        byte[] Decrypt(byte[] key, byte[] data)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                return aes.DecryptCbc(data, _iv, PaddingMode.PKCS7);
            }
        }

        byte[] Encrypt(byte[] key, byte[] data)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                return aes.EncryptCbc(data, _iv, PaddingMode.PKCS7);
            }
        }
    }

    /// <summary>One API request as the server understood it.</summary>
    public sealed class Request
    {
        public Request(string path, string method, Dictionary<string, object> parameters, string clientId, bool ck, string version)
        {
            Path = path;
            Method = method;
            Params = parameters;
            ClientId = clientId;
            Ck = ck;
            Version = version;
        }

        /// <summary>The path after the API base, without leading or trailing slashes, e.g. "my_pages".</summary>
        public string Path { get; }
        public string Method { get; }
        /// <summary>The decoded ep map (request_id and the request's parameters).</summary>
        public Dictionary<string, object> Params { get; }
        public string ClientId { get; }
        /// <summary>Whether the request carried ck=true (no secret key yet on the client).</summary>
        public bool Ck { get; }
        /// <summary>The app version the client sent in the version field (Application.version), or null.</summary>
        public string Version { get; }
    }
}
