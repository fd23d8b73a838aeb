// Stand-in of the game's servers, one program listening on loopback only: the backend REST API
// (/duel/api/...), matchmaking (/matchmaking) and the match server (TCP, the UNET client's framing).
// Settings: --port <n> for HTTP (default 5100; 0 picks a free one); the match server takes a free
// port of its own. --maintenance <date>: every backend request is answered that the servers are
// under maintenance until then. --min-version <version>: a request of a lower client version is
// answered that an update is needed. It prints "listening <http address>" once ready.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace DuelServer;

public static class Program
{
    public static void Main(string[] args)
    {
        int i = Array.IndexOf(args, "--port"), m = Array.IndexOf(args, "--maintenance"), v = Array.IndexOf(args, "--min-version");
        if (m >= 0) Backend.Maintenance = args[m + 1];
        if (v >= 0) Backend.MinVersion = Version.Parse(args[v + 1]);
        WebApplication app = Start(i >= 0 ? int.Parse(args[i + 1]) : 5100);
        Console.WriteLine("listening " + app.Urls.First());
        Console.Out.Flush();
        app.WaitForShutdown();
    }

    /// <summary>Starts the servers on loopback; the backend's address is the app's first URL.</summary>
    public static WebApplication Start(int port)
    {
        World.Load(Path.Combine(AppContext.BaseDirectory, "Data"));

        WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        WebApplication app = builder.Build();
        app.MapMethods("/duel/api/{**path}", new[] { "GET", "POST" }, Backend.Handle);
        app.MapMethods("/matchmaking/{**path}", new[] { "GET", "POST" }, Matchmaking.Handle);
        MatchServer.Start();
        app.StartAsync().Wait();
        return app;
    }
}
