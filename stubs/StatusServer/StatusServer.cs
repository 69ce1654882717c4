// Stand-in for the status server: answers every request on 127.0.0.1 with the status JSON file
// it was started with, read afresh each time, so editing the file changes the status.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

public static class StatusServer
{
    public static HttpListener Start(string file, int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        _ = Serve(listener, file);
        return listener;
    }

    static async Task Serve(HttpListener listener, string file)
    {
        while (listener.IsListening)
        {
            var context = await listener.GetContextAsync();
            var body = File.ReadAllBytes(file);
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
            context.Response.Close();
        }
    }

    /// <summary>StatusServer FILE [PORT]: serves FILE on 127.0.0.1:PORT (5080 by default).</summary>
    static void Main(string[] args)
    {
        var port = args.Length > 1 ? int.Parse(args[1]) : 5080;
        Start(args[0], port);
        Console.WriteLine($"serving {args[0]} at http://127.0.0.1:{port}/");
        Thread.Sleep(Timeout.Infinite);
    }
}
