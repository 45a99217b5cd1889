// Stand-in for Unity's UnityWebRequest (real HTTP through HttpClient) and Ping (no Unity here).
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Done a frame after it is made while the network is reachable; never done without it.</summary>
    public sealed class Ping
    {
        private readonly int frame;
        private bool destroyed;

        public Ping(string address)
        {
            frame = Time.frameCount;
        }

        public bool isDone { get { return !destroyed && Engine.NetworkReachable && Time.frameCount > frame; } }

        public void DestroyPing()
        {
            destroyed = true;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal string content;

        public string text { get { return content; } }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    /// <summary>
    /// A real GET with a timeout in seconds; the result shows on a later frame. The environment
    /// variable UNITY_STUB_URL_MAP ("prefix=replacement;...", each replacement an http(s) address)
    /// rewrites addresses that start with a prefix, so a local server can answer.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        /// <summary>Connections are not pooled, so no sweep timer is left running between requests.</summary>
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { PooledConnectionIdleTimeout = TimeSpan.Zero }) { Timeout = Timeout.InfiniteTimeSpan };

        public string url { get; private set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandler() };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            if (!Engine.NetworkReachable)
            {
                Finish(op, "Cannot resolve destination host", true, null);
                return op;
            }
            string address = MapUrl(url);
            int seconds = timeout;
            // The timeout is watched by the frame loop, not by a timer, so no timer outlives a wait.
            var cts = new CancellationTokenSource();
            var clock = System.Diagnostics.Stopwatch.StartNew();
            Task<Tuple<long, string, string>> task = Fetch(address, cts.Token);
            Engine.AddWebRequest(task);
            Engine.AddOperation(() =>
            {
                if (!task.IsCompleted)
                {
                    if (seconds > 0 && clock.Elapsed.TotalSeconds >= seconds) cts.Cancel();
                    return false;
                }
                cts.Dispose();
                Tuple<long, string, string> r = task.Result;
                bool networkError = r.Item1 == 0;
                isHttpError = r.Item1 >= 400;
                Finish(op, networkError ? r.Item3 : isHttpError ? "HTTP/1.1 " + r.Item1 + " " + r.Item3 : null, networkError, r.Item2);
                return true;
            });
            return op;
        }

        /// <summary>(status code or 0 for no answer, body, reason or error text).</summary>
        private static async Task<Tuple<long, string, string>> Fetch(string address, CancellationToken token)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(address, token).ConfigureAwait(false))
                {
                    string body = await response.Content.ReadAsStringAsync(token).ConfigureAwait(false);
                    return Tuple.Create((long)response.StatusCode, body, response.ReasonPhrase);
                }
            }
            catch (OperationCanceledException)
            {
                return Tuple.Create(0L, (string)null, "Request timeout");
            }
            catch (Exception e)
            {
                return Tuple.Create(0L, (string)null, "Cannot connect to destination host (" + e.Message + ")");
            }
        }

        private void Finish(UnityWebRequestAsyncOperation op, string err, bool networkError, string body)
        {
            error = err;
            isNetworkError = networkError;
            if (downloadHandler != null) downloadHandler.content = body;
            isDone = true;
            op.Complete();
        }

        private static string MapUrl(string address)
        {
            string map = Environment.GetEnvironmentVariable("UNITY_STUB_URL_MAP");
            if (string.IsNullOrEmpty(map)) return address;
            foreach (string entry in map.Split(';'))
            {
                int cut = entry.LastIndexOf("=http", StringComparison.Ordinal);
                if (cut <= 0) continue;
                string prefix = entry.Substring(0, cut);
                if (address.StartsWith(prefix, StringComparison.Ordinal)) return entry.Substring(cut + 1) + address.Substring(prefix.Length);
            }
            return address;
        }

        public void Dispose()
        {
            downloadHandler = null;
        }
    }
}
