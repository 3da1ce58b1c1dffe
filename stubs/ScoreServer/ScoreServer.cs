// Stand-in for the game's scores backend, not the real service: answers what ScoreManager asks,
// GET {base}1/latest_version, and POST and GET {base}1/versions/1/highscores, keeping the posted
// scores while it runs. Usage: ScoreServer [http://127.0.0.1:5080/]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

public class ScoreServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly List<string> scores = new List<string>();

    public ScoreServer(string prefix)
    {
        listener.Prefixes.Add(prefix);
        listener.Start();
        listener.BeginGetContext(Answer, null);
    }

    static void Main(string[] args)
    {
        var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
        using (new ScoreServer(prefix))
        {
            Console.WriteLine($"Scores backend stand-in on {prefix}; game: SCORES_URL={prefix}games/ ; Ctrl+C stops it");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }

    void Answer(IAsyncResult result)
    {
        HttpListenerContext context;
        try
        {
            context = listener.EndGetContext(result);
            listener.BeginGetContext(Answer, null);
        }
        catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
        {
            return;
        }
        var (request, response) = (context.Request, context.Response);
        var path = request.Url.AbsolutePath;
        string body = null;
        if (request.HttpMethod == "GET" && path.EndsWith("/1/latest_version"))
        {
            body = "{\"version_id\":\"1\"}";
        }
        else if (path.EndsWith("/1/versions/1/highscores"))
        {
            lock (scores)
            {
                if (request.HttpMethod == "POST")
                {
                    var posted = new StreamReader(request.InputStream).ReadToEnd();
                    try
                    {
                        scores.Add(JsonDocument.Parse(posted).RootElement.GetRawText());
                        body = posted;
                    }
                    catch (JsonException)
                    {
                        response.StatusCode = 400;
                    }
                }
                else if (request.HttpMethod == "GET")
                {
                    body = "[" + string.Join(",", scores) + "]";
                }
            }
        }
        if (body == null && response.StatusCode == 200)
            response.StatusCode = 404;
        var bytes = Encoding.UTF8.GetBytes(body ?? "");
        response.ContentType = "application/json";
        response.OutputStream.Write(bytes);
        response.Close();
    }

    public void Dispose() => listener.Close();
}
