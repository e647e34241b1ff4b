// Engine stand-in: WWW, WWWForm and UnityWebRequest, doing real HTTP through HttpClient. The
// standard http_proxy setting is read at each request, so it can point the app's fixed addresses at
// the backend on this machine. The frame loop waits for each request, so a reply is in by the next
// frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class WebReply
    {
        public int status;
        public byte[] body = new byte[0];
        public string error;
        public Dictionary<string, string> headers = new Dictionary<string, string>();
    }

    internal static class Web
    {
        static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();

        static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
            lock (clients)
            {
                if (!clients.TryGetValue(proxy, out HttpClient client))
                {
                    HttpClientHandler handler = new HttpClientHandler { UseProxy = proxy != "", Proxy = proxy != "" ? new WebProxy(proxy) : null };
                    clients[proxy] = client = new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan };
                }
                return client;
            }
        }

        /// <summary>
        /// A timeout of zero or less becomes 60 seconds here, for WWW too, unlike Unity, where a
        /// UnityWebRequest timeout of 0 means no timeout and WWW has none.
        /// </summary>
        internal static Task<WebReply> Send(string url, WWWForm form, int timeoutSeconds)
        {
            HttpClient client = Client();
            Task<WebReply> task = Task.Run(async () =>
            {
                WebReply reply = new WebReply();
                try
                {
                    using CancellationTokenSource cancel = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds > 0 ? timeoutSeconds : 60));
                    using HttpResponseMessage response = form == null
                        ? await client.GetAsync(url, cancel.Token)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form.fields), cancel.Token);
                    reply.status = (int)response.StatusCode;
                    reply.body = await response.Content.ReadAsByteArrayAsync();
                    reply.headers["STATUS"] = "HTTP/1.1 " + reply.status + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers.Concat(response.Content.Headers))
                        reply.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    if (!response.IsSuccessStatusCode)
                        reply.error = reply.status + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    reply.error = e is OperationCanceledException ? "Request timeout" : "Cannot connect to destination host";
                }
                return reply;
            });
            Engine.web.Add(task);
            return task;
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public class WWW : CustomYieldInstruction
    {
        readonly Task<WebReply> request;

        public WWW(string url) => request = Web.Send(url, null, 0);

        public override bool keepWaiting => !isDone;
        public bool isDone => request.IsCompleted;
        WebReply Reply => request.IsCompleted ? request.Result : new WebReply();
        public string error => Reply.error;
        public Dictionary<string, string> responseHeaders => Reply.headers;
        public void Dispose() { }

        /// <summary>The downloaded image; bytes that are no image give Unity's small 8x8 texture.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(8, 8);
                tex.LoadImage(Reply.body);
                return tex;
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest
    {
        readonly string url;
        readonly WWWForm form;
        Task<WebReply> request;

        UnityWebRequest(string url, WWWForm form)
        {
            this.url = url;
            this.form = form;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, formData);

        /// <summary>
        /// chunkedTransfer is stored but never read; the form always goes as one url-encoded body.
        /// </summary>
        public bool chunkedTransfer { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isNetworkError => request?.IsCompleted == true && request.Result.status == 0;
        public bool isHttpError => request?.IsCompleted == true && request.Result.status >= 400;
        public void Dispose() { }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            request = Web.Send(url, form, timeout);
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            op.finished = () =>
            {
                if (!request.IsCompleted)
                    return false;
                // The body reaches downloadHandler only when this check runs after the reply is
                // in, and text stays empty until then, unlike Unity, where downloadHandler holds
                // the data once the request is done.
                downloadHandler.bytes = request.Result.body;
                return true;
            };
            return op;
        }
    }
}
