// Stand-in of the Unity engine's web requests (UnityWebRequest, its multipart form sections, WWW) over
// .NET's HttpClient. UrlMap points a URL prefix that the game names at an address on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> done = () => true;
        internal Func<float> progressOf;
        /// <summary>
        /// Nothing in this stub reads allowSceneActivation; in Unity, setting it to false holds a
        /// scene load back at 0.9 progress until it is set to true.
        /// </summary>
        public bool allowSceneActivation = true;
        public bool isDone { get { return done(); } }
        public float progress { get { return progressOf != null ? progressOf() : (isDone ? 1f : 0f); } }
    }

    /// <summary>Loads a file, or a URL through UnityWebRequest; a file is read at once.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Networking.UnityWebRequest request;
        private readonly byte[] fileBytes;

        public WWW(string url)
        {
            if (url.Contains("://") && !url.StartsWith("file://"))
            {
                request = Networking.UnityWebRequest.Get(url);
                request.SendWebRequest();
            }
            else
            {
                string path = url.StartsWith("file://") ? url.Substring(7) : url;
                // A missing file leaves bytes empty in this stub, with no error to read; Unity's
                // WWW reports the failure in its error property.
                if (File.Exists(path)) fileBytes = File.ReadAllBytes(path);
            }
        }

        public bool isDone { get { return request == null || request.isDone; } }
        public override bool keepWaiting { get { return !isDone; } }
        public byte[] bytes { get { return request != null ? request.downloadHandler.data : fileBytes ?? new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public void Dispose() { request?.Dispose(); }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Maps a URL prefix that the game names to an address on this machine (setting GAME_URL_MAP: "prefix=address;...").</summary>
    public static class UrlMap
    {
        private static readonly Dictionary<string, string> map = new Dictionary<string, string>();

        static UrlMap()
        {
            string setting = Environment.GetEnvironmentVariable("GAME_URL_MAP");
            if (setting != null)
                foreach (string pair in setting.Split(';', StringSplitOptions.RemoveEmptyEntries))
                    Map(pair.Substring(0, pair.IndexOf('=')), pair.Substring(pair.IndexOf('=') + 1));
        }

        public static void Map(string prefix, string address) { map[prefix] = address; }

        public static string Resolve(string url)
        {
            foreach (var pair in map.OrderByDescending(p => p.Key.Length))
                if (url.StartsWith(pair.Key)) return pair.Value + url.Substring(pair.Key.Length);
            return url;
        }
    }

    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public string sectionName { get; private set; }
        public byte[] sectionData { get; private set; }
        public MultipartFormDataSection(string name, string data) { sectionName = name; sectionData = Encoding.UTF8.GetBytes(data ?? ""); }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private HttpContent content;
        private Task task;

        public string url { get; set; }
        public string method { get; set; }
        public int timeout;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isHttpError { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isDone { get { return task != null && task.IsCompleted; } }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            if (multipartFormSections == null || multipartFormSections.Count == 0)
                throw new ArgumentException("multipartFormSections is null or empty");
            var form = new MultipartFormDataContent();
            foreach (IMultipartFormSection s in multipartFormSections)
                form.Add(new ByteArrayContent(s.sectionData), s.sectionName);
            return new UnityWebRequest(uri, "POST") { content = form };
        }

        /// <summary>
        /// This stub takes headers even after SendWebRequest, where they no longer reach the
        /// request; Unity throws InvalidOperationException instead.
        /// </summary>
        public void SetRequestHeader(string name, string value) { headers[name] = value; }
        public string GetRequestHeader(string name) { return headers.TryGetValue(name, out string v) ? v : null; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var request = new HttpRequestMessage(new HttpMethod(method), UrlMap.Resolve(url)) { Content = content };
            // A content header such as Content-Type is refused by request.Headers, so
            // TryAddWithoutValidation returns false and the header is dropped; Unity sends it.
            foreach (var h in headers)
                request.Headers.TryAddWithoutValidation(h.Key, h.Value ?? "");
            var cancel = new System.Threading.CancellationTokenSource();
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            task = Run(request, cancel.Token);
            return new UnityWebRequestAsyncOperation { done = () => isDone };
        }

        private async Task Run(HttpRequestMessage request, System.Threading.CancellationToken token)
        {
            try
            {
                using (HttpResponseMessage reply = await client.SendAsync(request, token))
                {
                    responseCode = (long)reply.StatusCode;
                    downloadHandler.data = await reply.Content.ReadAsByteArrayAsync(token);
                    if (responseCode >= 400) { isHttpError = true; error = "HTTP/1.1 " + responseCode + " " + reply.ReasonPhrase; }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is OperationCanceledException ? "Request timeout" : e.Message;
            }
        }

        public void Dispose() { content?.Dispose(); }
    }
}
