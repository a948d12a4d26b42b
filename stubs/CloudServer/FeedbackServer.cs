// Stand-in for the game's feedback server: hands out access tokens and stores each feedback it receives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace CloudServer
{
    /// <summary>
    /// POST /token gives a new access token ({"accessToken": ...}). POST /feedback with a known
    /// token ("Authorization: Bearer ...") appends the request's "data" to the store file, one JSON
    /// object a line, and answers {"message": ...}; with no known token it answers 401 and an
    /// errorMessage holding {"code": 401, ...}, as the game's CloudResponse reads it.
    /// </summary>
    public sealed class FeedbackServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> tokens = new HashSet<string>();
        private readonly string storeFile;

        public FeedbackServer(string url, string storeFile)
        {
            this.storeFile = storeFile;
            listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
        }

        public void Start()
        {
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            int status = 200;
            object reply;
            lock (tokens)
            {
                if (context.Request.HttpMethod == "POST" && path == "/token")
                {
                    string token = Guid.NewGuid().ToString("N");
                    tokens.Add(token);
                    reply = new Dictionary<string, object> { { "accessToken", token } };
                }
                else if (context.Request.HttpMethod == "POST" && path == "/feedback")
                {
                    string auth = context.Request.Headers["Authorization"] ?? string.Empty;
                    if (!auth.StartsWith("Bearer ") || !tokens.Contains(auth.Substring(7)))
                    {
                        status = 401;
                        reply = Error(401, "The access token is missing or no longer valid");
                    }
                    else if (!TryStore(body))
                    {
                        status = 400;
                        reply = Error(400, "The request holds no feedback");
                    }
                    else
                    {
                        reply = new Dictionary<string, object> { { "message", "Feedback received" } };
                    }
                }
                else
                {
                    status = 404;
                    reply = Error(404, "Not found");
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private bool TryStore(string body)
        {
            try
            {
                using (JsonDocument request = JsonDocument.Parse(body))
                {
                    if (!request.RootElement.TryGetProperty("data", out JsonElement data) || data.ValueKind != JsonValueKind.Object)
                    {
                        return false;
                    }
                    File.AppendAllText(storeFile, data.GetRawText() + Environment.NewLine);
                    Console.WriteLine("feedback stored: " + data.GetRawText());
                    return true;
                }
            }
            catch (JsonException)
            {
                return false;
            }
        }

        private static Dictionary<string, object> Error(int code, string message)
        {
            string inner = JsonSerializer.Serialize(new Dictionary<string, object> { { "code", code }, { "message", message } });
            return new Dictionary<string, object> { { "errorMessage", inner } };
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
