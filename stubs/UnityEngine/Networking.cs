// Stand-in for Unity's web requests (WWW, UnityWebRequest): real HTTP through HttpClient, file:// read from disk, completed on the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// One request: it runs off the main thread and its result is handed over on the frame loop.
    /// Offline, only file:// requests get through.
    /// </summary>
    internal sealed class HttpCall
    {
        /// <summary>
        /// Requests give up after 20 seconds and then report "Cannot connect to destination host".
        /// Unity's WWW sets no timeout of its own.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        public bool done;
        public long status;
        public string text = string.Empty;
        public string error;
        public readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public HttpCall(string url, byte[] body, Dictionary<string, string> requestHeaders)
        {
            Debug.Log("[http] " + (body == null ? "GET " : "POST ") + url);
            if (url.StartsWith("file://", StringComparison.Ordinal))
            {
                Task<string> read = Task.Run(() => File.ReadAllText(new Uri(url).LocalPath));
                Engine.Track(read, () => Finish(read.IsCompletedSuccessfully ? 200 : 404, read.IsCompletedSuccessfully ? read.Result : string.Empty, read.IsCompletedSuccessfully ? null : "File not found"));
                return;
            }
            if (!Engine.Online)
            {
                Engine.Post(() => Finish(0, string.Empty, "Cannot resolve destination host"));
                return;
            }
            HttpRequestMessage request;
            try
            {
                request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url);
            }
            catch (Exception e) when (e is UriFormatException || e is InvalidOperationException)
            {
                Engine.Post(() => Finish(0, string.Empty, "Invalid address: " + url));
                return;
            }
            if (body != null)
            {
                request.Content = new ByteArrayContent(body);
                // Every raw POST body is labelled application/json. Unity's WWW sends
                // application/x-www-form-urlencoded unless a Content-Type header is given.
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/json");
            }
            if (requestHeaders != null)
            {
                foreach (KeyValuePair<string, string> h in requestHeaders)
                {
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    {
                        request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            Task<(HttpResponseMessage, string)> send = Task.Run(async () =>
            {
                HttpResponseMessage response = await client.SendAsync(request);
                return (response, await response.Content.ReadAsStringAsync());
            });
            Engine.Track(send, () =>
            {
                if (!send.IsCompletedSuccessfully)
                {
                    Finish(0, string.Empty, "Cannot connect to destination host");
                    return;
                }
                (HttpResponseMessage response, string content) = send.Result;
                // Only response.Headers are copied, so content headers such as Content-Type and
                // Content-Length are missing. Unity's WWW lists them among the response headers.
                foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                {
                    headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                }
                int code = (int)response.StatusCode;
                headers["STATUS"] = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                Finish(code, content, code >= 400 ? code + " " + response.ReasonPhrase : null);
            });
        }

        private void Finish(long code, string content, string failure)
        {
            status = code;
            text = content;
            error = failure;
            done = true;
        }
    }

    public class WWW : IDisposable, IDoneWaitable
    {
        private readonly HttpCall call;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            call = new HttpCall(url, postData, headers);
        }

        public bool isDone
        {
            get { return call.done; }
        }

        bool IDoneWaitable.IsDone
        {
            get { return call.done; }
        }

        public string text
        {
            get { return call.text; }
        }

        public string error
        {
            get { return call.error; }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return call.headers; }
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal string content = string.Empty;

        public string text
        {
            get { return content; }
        }

        public void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequest : IDisposable
    {
        private readonly string url;
        private HttpCall call;

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public DownloadHandler downloadHandler { get; set; }

        public AsyncOperation Send()
        {
            call = new HttpCall(url, null, null);
            return new AsyncOperation();
        }

        public bool isDone
        {
            get
            {
                // The downloaded text is copied into the handler only when isDone is read. Until
                // then downloadHandler.text stays empty, whereas in Unity it is filled once the
                // request completes.
                if (call != null && call.done && downloadHandler != null)
                {
                    downloadHandler.content = call.text;
                }
                return call != null && call.done;
            }
        }

        public bool isNetworkError
        {
            get { return isDone && call.status == 0; }
        }

        public bool isHttpError
        {
            get { return isDone && call.status >= 400; }
        }

        public long responseCode
        {
            get { return call == null ? 0 : call.status; }
        }

        public string error
        {
            get { return call?.error; }
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        /// <summary>
        /// Progress reaches 0.9 in a frame; once allowSceneActivation is set, the named scene's
        /// builder runs at the end of a frame and the old scene's objects go.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.LoadSceneAsync(sceneName);
        }
    }
}

namespace UnityEngine.Video
{
    /// <summary>
    /// Prepares in a frame and plays for the clip's length.
    /// </summary>
    public sealed class VideoPlayer : Behaviour, IEngineUpdate
    {
        [SerializeField]
        private float clipLength = 20;

        private bool preparing;
        private bool prepared;
        private float left;
        private readonly Texture frame = new Texture { name = "VideoFrame" };

        public bool isPrepared
        {
            get { return prepared; }
        }

        public bool isPlaying
        {
            get { return left > 0; }
        }

        public Texture texture
        {
            get { return prepared ? frame : null; }
        }

        public void Prepare()
        {
            preparing = true;
        }

        public void Play()
        {
            prepared = true;
            left = clipLength;
        }

        public void Stop()
        {
            left = 0;
            prepared = false;
        }

        void IEngineUpdate.EngineUpdate(float deltaTime)
        {
            if (preparing)
            {
                preparing = false;
                prepared = true;
            }
            else if (left > 0)
            {
                left -= deltaTime;
            }
        }
    }
}
