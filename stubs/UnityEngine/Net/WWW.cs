// Stand-in of UnityEngine.WWW (engine stand-in): real HTTP (and file://) requests with System.Net.Http, run asynchronously.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient _http = new HttpClient(new HttpClientHandler { UseProxy = false });

        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private volatile bool _finished;
        // Unity updates a WWW between frames, so it is never done in the frame that made it (code that
        // checks isDone right after making one waits at least a frame, as on the device).
        private readonly int _frame = Time.frameCount;
        private float _progress;
        private byte[] _bytes;
        private string _error;
        private Dictionary<string, string> _responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private AssetBundle _assetBundle;
        private bool _assetBundleRead;
        private Action _onSuccess;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null)
        {
        }

        // Loaded like any other WWW; a successful download marks the version as cached (see Caching).
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc)
        {
            // The CRC is ignored, and a cached version is downloaded again; Unity fails on a
            // nonzero CRC that does not match and loads a cached version from disk.
            return new WWW(url, null, null, () => Caching.Add(url, hash));
        }

        private WWW(string url, byte[] postData, Dictionary<string, string> headers, Action onSuccess)
        {
            this.url = url;
            _onSuccess = onSuccess;
            Task.Run(() => RunAsync(postData, headers));
        }

        public string url { get; private set; }
        public bool isDone { get { return _finished && Time.frameCount > _frame; } }
        public override bool keepWaiting { get { return !isDone; } }
        public float progress { get { return isDone ? 1f : _progress; } }
        public string error { get { return isDone ? _error : null; } }
        public byte[] bytes { get { return isDone && _bytes != null ? _bytes : new byte[0]; } }
        public string text { get { return isDone && _bytes != null ? Encoding.UTF8.GetString(_bytes) : ""; } }
        public Dictionary<string, string> responseHeaders { get { return isDone ? _responseHeaders : new Dictionary<string, string>(); } }

        public Texture2D texture { get { return Texture2D.FromBytes(bytes); } }
        /// <summary>
        /// The same readable texture, unlike Unity, which gives one whose pixels cannot be read
        /// back.
        /// </summary>
        public Texture2D textureNonReadable { get { return texture; } }

        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            // All three arguments are ignored, while Unity uses the audio type to pick the decoder
            // and can stream.
            return AudioClip.FromBytes(bytes);
        }

        // The downloaded bundle document (null when the download failed or the bytes are no bundle document).
        public AssetBundle assetBundle
        {
            get
            {
                if (!isDone || _error != null)
                {
                    return null;
                }
                if (!_assetBundleRead)
                {
                    _assetBundleRead = true;
                    _assetBundle = AssetBundle.Read(_bytes, url);
                }
                return _assetBundle;
            }
        }

        public void Dispose()
        {
            _cancel.Cancel();
        }

        private async Task RunAsync(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    _bytes = await File.ReadAllBytesAsync(new Uri(url).LocalPath, _cancel.Token);
                }
                else
                {
                    await SendAsync(postData, headers);
                }
                if (_error == null && _onSuccess != null)
                {
                    _onSuccess();
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            finally
            {
                _finished = true;
            }
        }

        private async Task SendAsync(byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
            }
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(header.Key);
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
            }
            using (var response = await _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, _cancel.Token))
            {
                var received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var header in response.Headers)
                {
                    received[header.Key] = string.Join(", ", header.Value);
                }
                foreach (var header in response.Content.Headers)
                {
                    received[header.Key] = string.Join(", ", header.Value);
                }
                var code = (int)response.StatusCode;
                received["STATUS"] = "HTTP/" + response.Version + " " + code + " " + response.ReasonPhrase;
                _bytes = await ReadBodyAsync(response);
                _responseHeaders = received;
                if (code < 200 || code > 299)
                {
                    _error = code + " " + response.ReasonPhrase;
                }
            }
        }

        private async Task<byte[]> ReadBodyAsync(HttpResponseMessage response)
        {
            var total = response.Content.Headers.ContentLength;
            var buffer = new MemoryStream();
            var chunk = new byte[16384];
            using (var stream = await response.Content.ReadAsStreamAsync(_cancel.Token))
            {
                int read;
                while ((read = await stream.ReadAsync(chunk, 0, chunk.Length, _cancel.Token)) > 0)
                {
                    buffer.Write(chunk, 0, read);
                    if (total > 0)
                    {
                        _progress = Math.Min(0.99f, (float)buffer.Length / total.Value);
                    }
                }
            }
            return buffer.ToArray();
        }
    }
}
