// Stand-in for the Unity engine: UnityWebRequest (UnityEngine.Networking). No request leaves the machine:
// file:// URLs read the file; http(s) URLs are looked up as <WebRoot>/<host>/<path> in a local folder.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        /// <summary>Host side: the local folder standing in for the web servers (default: env WEB_ROOT, else none).</summary>
        public static string WebRoot { get; set; } = Environment.GetEnvironmentVariable("WEB_ROOT");

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        bool sent;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler) { this.url = url; this.method = method; this.downloadHandler = downloadHandler; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer()); }

        /// <summary>Runs the request to the end within this call; the returned operation is already done.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            if (!sent)
            {
                sent = true;
                Run();
            }
            op.Complete();
            return op;
        }

        void Run()
        {
            string path = LocalPath(url, out string failure);
            if (path == null || !File.Exists(path))
            {
                Fail(Result.ConnectionError, failure ?? "Cannot resolve destination host");
                return;
            }
            byte[] data;
            try { data = File.ReadAllBytes(path); }
            catch (Exception) { Fail(Result.ConnectionError, "Cannot connect to destination host"); return; }
            responseCode = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? 0 : 200;
            if (downloadHandler != null && !downloadHandler.Receive(data))
            {
                Fail(Result.DataProcessingError, downloadHandler.error ?? "Data processing error");
                return;
            }
            result = Result.Success;
            isDone = true;
        }

        void Fail(Result r, string message) { result = r; error = message; isDone = true; }

        /// <summary>Maps a URL to a file on this machine, or null (with the reason) when it has none.</summary>
        static string LocalPath(string u, out string failure)
        {
            failure = null;
            if (string.IsNullOrEmpty(u)) { failure = "Cannot resolve destination host"; return null; }
            if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string s = Uri.UnescapeDataString(u.Substring(7)).Replace('\\', '/');
                string trimmed = s.TrimStart('/');
                if (trimmed.Length >= 2 && trimmed[1] == ':' && char.IsLetter(trimmed[0])) s = trimmed; // file:///C:/...
                else if (s.StartsWith("/")) s = "/" + trimmed;
                if (Path.DirectorySeparatorChar != '/') s = s.Replace('/', Path.DirectorySeparatorChar);
                failure = "Cannot connect to destination host";
                return s;
            }
            Uri uri;
            if (!Uri.TryCreate(u, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                failure = "Cannot resolve destination host";
                return null;
            }
            if (string.IsNullOrEmpty(WebRoot)) { failure = "Cannot resolve destination host"; return null; }
            string rel = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
            string root = Path.GetFullPath(WebRoot);
            string full = Path.GetFullPath(Path.Combine(root, uri.Host, rel));
            if (!full.StartsWith(root, StringComparison.Ordinal)) { failure = "Cannot resolve destination host"; return null; }
            failure = "Cannot resolve destination host";
            return full;
        }

        public void Dispose() { downloadHandler?.Dispose(); }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return GetTexture(uri, false); }
        public static UnityWebRequest GetTexture(string uri, bool nonReadable)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(!nonReadable));
        }
    }

    public class DownloadHandler : IDisposable
    {
        protected byte[] bytes;
        public byte[] data { get { return bytes; } }
        public string text { get { return bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes); } }
        public string error { get; protected set; }
        public bool isDone { get; private set; }

        /// <summary>Takes the whole response body; false if it cannot be processed.</summary>
        internal bool Receive(byte[] body)
        {
            bytes = body;
            isDone = true;
            return Process(body);
        }
        protected virtual bool Process(byte[] body) { return true; }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        readonly bool readable;
        Texture2D tex;

        public DownloadHandlerTexture() : this(true) { }
        public DownloadHandlerTexture(bool readable) { this.readable = readable; }

        /// <summary>The decoded texture, or null when nothing was received or the data was not an image.</summary>
        public Texture2D texture { get { return tex; } }

        protected override bool Process(byte[] body)
        {
            var t = new Texture2D(2, 2);
            if (!t.LoadImage(body)) { error = "Failed to decode texture"; return false; }
            tex = t;
            return true;
        }

        /// <summary>The texture that the request downloaded, or null if it has none.</summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            return (www?.downloadHandler as DownloadHandlerTexture)?.texture;
        }
    }
}
