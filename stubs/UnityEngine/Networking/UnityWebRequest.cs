// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): GET through HttpClient (or file:// from disk), finished when SendWebRequest runs. Also holds DownloadHandler and UnityWebRequestAsyncOperation.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public const string kHttpVerbGET = "GET";

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public bool isDone { get; private set; }
        public float downloadProgress { get; private set; }
        public long responseCode { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET);

        /// <summary>
        /// Does the whole transfer synchronously, blocking the caller, and always sends GET
        /// whatever method holds, unlike Unity, which runs the request asynchronously with the set
        /// verb; the returned operation is already complete.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                var uri = new Uri(url, UriKind.RelativeOrAbsolute);
                if (!uri.IsAbsoluteUri || uri.IsFile) { downloadHandler.data = File.ReadAllBytes(uri.IsAbsoluteUri ? uri.LocalPath : url); responseCode = 200; result = Result.Success; }
                else
                {
                    using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(timeout > 0 ? timeout : 100) };
                    using var resp = client.GetAsync(uri).GetAwaiter().GetResult();
                    responseCode = (long)resp.StatusCode;
                    downloadHandler.data = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    result = resp.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                    if (!resp.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode;
                }
            }
            catch (Exception e) { result = Result.ConnectionError; error = e.Message; }
            isDone = true; downloadProgress = 1f; downloadHandler.isDone = true;
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            op.Complete();
            return op;
        }
        /// <summary>
        /// Does nothing, unlike Unity, which cancels a request in flight; here every request has
        /// already finished once SendWebRequest returns.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }
    }
}
