// Stand-in for the Unity engine, not Unity itself: web requests done for real through HttpClient,
// and the ad service, of which nothing is rebuilt: an ad is a line on the console.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Yielded by a coroutine, it waits until the operation is done.</summary>
    public class AsyncOperation
    {
        internal Task task;

        /// <summary>
        /// isDone is internal here, while Unity's AsyncOperation.isDone is public.
        /// </summary>
        internal bool isDone => task.IsCompleted;
    }
}

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public class DownloadHandler
    {
        internal byte[] data = new byte[0];

        public string text => Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>A refused connection or unknown host is a network error, never an exception.</summary>
    public class UnityWebRequest
    {
        /// <summary>
        /// Every request gives up after 10 seconds and becomes a network error. Unity's requests
        /// have no timeout unless one is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string url, method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public AsyncOperation Send() => new AsyncOperation { task = Run() };

        async Task Run()
        {
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                    request.Content = new ByteArrayContent(uploadHandler.data);
                foreach (var (name, value) in headers)
                {
                    if (name == "Content-Type" && request.Content != null)
                        request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(value);
                    else
                        request.Headers.TryAddWithoutValidation(name, value);
                }
                var response = await client.SendAsync(request);
                var body = await response.Content.ReadAsByteArrayAsync();
                if (downloadHandler != null)
                    downloadHandler.data = body;
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is UriFormatException)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show() => Console.WriteLine("[ad] (an ad would show here: no ad service in this stand-in)");
    }
}
