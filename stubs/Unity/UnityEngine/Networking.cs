// Stand-in (plain) for Unity's engine, which can't run here: UnityWebRequest and WWW do real HTTP
// (HttpClient) and read file:// URLs and plain paths. STUB_HOSTS works like the phone's hosts
// file ("app-server.example=127.0.0.1:5080,other=..."): a request for a mapped host goes to that
// address. LoadFromCacheOrDownload keeps its cache in PLAYER_DATA.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        private WebTransport.Result _result;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public bool isDone => _result != null;

        public bool isNetworkError => _result != null && _result.NetworkError;

        public bool isHttpError => _result != null && _result.Code >= 400;

        public long responseCode => _result?.Code ?? 0;

        public string error => _result?.Error;

        public void SetRequestHeader(string name, string value) => _headers[name] = value;

        /// <summary>
        /// Calling this again on the same request starts a second transfer in this stub, unlike
        /// Unity, which throws InvalidOperationException once a request has been sent.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation { webRequest = this };
            WebTransport.Send(url, method, _headers, uploadHandler?.data, null, r =>
            {
                if (downloadHandler != null)
                {
                    downloadHandler.data = r.Data;
                }
                _result = r;
                operation.isDone = true;
            });
            return operation;
        }

        /// <summary>
        /// The empty body leaves a request in flight running: it still fills downloadHandler and
        /// sets the result. Unity's Dispose releases the request's resources instead.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The stand-in's transport: HTTP through HttpClient (with the STUB_HOSTS mapping), or the
    /// file system for file:// URLs and plain paths. Work runs off the main loop; the engine
    /// counts requests in flight.
    /// </summary>
    internal static class WebTransport
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        internal sealed class Result
        {
            public byte[] Data;
            public long Code;
            public bool NetworkError;
            public string Error;
        }

        public static void Send(string url, string method, IDictionary<string, string> headers, byte[] body, Action<long> progress, Action<Result> done)
        {
            Engine.RequestStarted();
            Task.Run(async () =>
            {
                Result result;
                try
                {
                    result = await Fetch(url, method, headers, body, progress);
                }
                catch (Exception e)
                {
                    result = new Result { NetworkError = true, Error = e is HttpRequestException || e is TaskCanceledException || e is IOException ? "Cannot connect to destination host" : e.Message };
                }
                done(result);
                Engine.RequestEnded();
            });
        }

        private static async Task<Result> Fetch(string url, string method, IDictionary<string, string> headers, byte[] body, Action<long> progress)
        {
            if (!url.Contains("://") || url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                var path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
                if (!File.Exists(path))
                {
                    return new Result { NetworkError = true, Error = "Cannot connect to destination host" };
                }
                var bytes = await File.ReadAllBytesAsync(path);
                progress?.Invoke(bytes.Length);
                return new Result { Data = bytes, Code = 200 };
            }
            var request = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), MapHost(url));
            if (body != null)
            {
                request.Content = new ByteArrayContent(body);
            }
            foreach (var header in headers)
            {
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    request.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            using (var response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
            {
                var buffer = new MemoryStream();
                using (var stream = await response.Content.ReadAsStreamAsync())
                {
                    var chunk = new byte[16384];
                    int read;
                    while ((read = await stream.ReadAsync(chunk, 0, chunk.Length)) > 0)
                    {
                        buffer.Write(chunk, 0, read);
                        progress?.Invoke(buffer.Length);
                    }
                }
                var code = (long)response.StatusCode;
                return new Result
                {
                    Data = buffer.ToArray(),
                    Code = code,
                    Error = code >= 400 ? $"HTTP/1.1 {code} {response.ReasonPhrase}" : null,
                };
            }
        }

        /// <summary>
        /// Sends a request for a host named in STUB_HOSTS to the address it maps to.
        /// </summary>
        internal static Uri MapHost(string url)
        {
            var uri = new Uri(url);
            var hosts = Environment.GetEnvironmentVariable("STUB_HOSTS") ?? "";
            foreach (var entry in hosts.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = entry.Split('=');
                if (parts.Length == 2 && string.Equals(parts[0], uri.Host, StringComparison.OrdinalIgnoreCase))
                {
                    return new Uri($"{uri.Scheme}://{parts[1]}{uri.PathAndQuery}");
                }
            }
            return uri;
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// A download that coroutines can wait for.
    /// </summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        private volatile WebTransport.Result _result;
        private long _bytesDownloaded;
        private Texture2D _texture;
        private string _bundleName;

        public WWW(string url)
        {
            this.url = url;
            WebTransport.Send(url, "GET", new Dictionary<string, string>(), null, n => Interlocked.Exchange(ref _bytesDownloaded, n), r => _result = r);
        }

        private WWW(string url, WebTransport.Result cached)
        {
            this.url = url;
            _result = cached;
        }

        public string url { get; }

        public bool isDone => _result != null;

        public override bool keepWaiting => !isDone;

        public string error => _result?.Error;

        public byte[] bytes => _result?.Data ?? new byte[0];

        public string text => _result?.Data == null ? "" : Encoding.UTF8.GetString(_result.Data);

        public int bytesDownloaded => (int)Interlocked.Read(ref _bytesDownloaded);

        public Texture2D texture
        {
            get
            {
                if (_texture == null && isDone)
                {
                    _texture = new Texture2D(2, 2);
                    if (!_texture.LoadImage(bytes))
                    {
                        _texture = null;
                    }
                }
                return _texture;
            }
        }

        public AssetBundle assetBundle => isDone && error == null ? AssetBundle.Open(_bundleName) : null;

        /// <summary>
        /// Takes the bundle from the cache when it holds this url at this hash, else downloads it
        /// and keeps it there (replacing older hashes of the url).
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            var folder = Path.Combine(Application.PlayerData, "Cache", Hash128.Compute(url).ToString());
            var file = Path.Combine(folder, hash.ToString());
            var bundleName = Path.GetFileName(new Uri(new Uri("file:///"), url).AbsolutePath);
            if (File.Exists(file))
            {
                return new WWW(url, new WebTransport.Result { Data = File.ReadAllBytes(file), Code = 200 }) { _bundleName = bundleName };
            }
            var www = new WWW(url, null) { _bundleName = bundleName };
            WebTransport.Send(url, "GET", new Dictionary<string, string>(), null, n => Interlocked.Exchange(ref www._bytesDownloaded, n), r =>
            {
                if (r.Error == null)
                {
                    if (Directory.Exists(folder))
                    {
                        Directory.Delete(folder, true);
                    }
                    Directory.CreateDirectory(folder);
                    File.WriteAllBytes(file, r.Data);
                }
                www._result = r;
            });
            return www;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A loaded bundle. The bundle files are blank placeholders (there is no bundle build); the
    /// assets in a bundle are the placeholder objects the host registered under its name.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        private static readonly Dictionary<string, List<Object>> Registry = new Dictionary<string, List<Object>>();

        /// <summary>
        /// Stand-in only: puts an asset into the named bundle.
        /// </summary>
        public static void RegisterAsset(string bundleName, Object asset)
        {
            if (!Registry.TryGetValue(bundleName, out var assets))
            {
                Registry[bundleName] = assets = new List<Object>();
            }
            assets.RemoveAll(a => a.name == asset.name && a.GetType() == asset.GetType());
            assets.Add(asset);
        }

        internal static AssetBundle Open(string bundleName) => new AssetBundle { name = bundleName };

        public Object LoadAsset(string assetName, Type type) => LoadAssetWithSubAssets(assetName, type).FirstOrDefault();

        public Object[] LoadAssetWithSubAssets(string assetName, Type type)
        {
            return Registry.TryGetValue(name, out var assets)
                ? assets.Where(a => a.name == assetName && type.IsInstanceOfType(a)).ToArray()
                : new Object[0];
        }
    }

    /// <summary>
    /// The manifest of the bundles in a folder; a bundle's hash comes from its file's bytes.
    /// </summary>
    public sealed class AssetBundleManifest : Object
    {
        private readonly string _folder;

        internal AssetBundleManifest(string folder)
        {
            _folder = folder;
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            var file = Path.Combine(_folder, assetBundleName);
            return File.Exists(file) ? Hash128.Compute(File.ReadAllBytes(file)) : default;
        }
    }
}
