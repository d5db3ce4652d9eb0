// Stand-in for the game's server (not the real one): a small HTTP server on 127.0.0.1 that answers a ping and keeps
// what the game posts, answering it back: the user save JSON as UserDataJson.dataText, the progress data as ProgressData.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public static class GameServer
{
    /// <summary> The last body posted to each call </summary>
    public static readonly ConcurrentDictionary<string, string> Posted = new ConcurrentDictionary<string, string>();

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? int.Parse(args[0]) : 5080);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port);
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    Answer(listener.GetContext());
                }
                catch (HttpListenerException)
                {
                }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    private static void Answer(HttpListenerContext context)
    {
        string call = context.Request.Url.AbsolutePath.Trim('/');
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        string answer = null;
        if (call == "ping")
        {
            answer = "{}";
        }
        else if (context.Request.HttpMethod == "POST" && (call == "POST_UserSaveJson" || call == "POST_ProgressData"))
        {
            Posted[call] = body;
            Console.WriteLine(call + ": " + body);
            answer = call == "POST_UserSaveJson" ? JsonSerializer.Serialize(new { dataText = body }) : JsonNode.Parse(body)["progressData"].ToJsonString();
        }
        context.Response.StatusCode = answer == null ? 404 : 200;
        byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
        context.Response.OutputStream.Write(bytes);
        context.Response.Close();
    }
}
