// Stand-in of the matchmaking service that the client's GameLiftManager asks: a ticket per request,
// matched with a bot opponent after a short wait, timed out when nobody is found in time, cancelled
// on request. A match gives the match server's loopback address and port and a player session id.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace DuelServer;

public class Ticket
{
    public string id;
    public Team team;
    public long created;
    public string status = "SEARCHING";
    public string sessionId;
}

public static class Matchmaking
{
    /// <summary>A bot opponent takes a ticket after this many seconds (never, when infinite).</summary>
    public static double BotAfterSeconds = 2;
    /// <summary>A ticket still searching after this many seconds times out, as the client's match popup does.</summary>
    public static double TimeoutSeconds = 60;

    private static readonly Dictionary<string, Ticket> tickets = new Dictionary<string, Ticket>();

    public static async System.Threading.Tasks.Task Handle(HttpContext context)
    {
        string[] path = context.Request.Path.Value.Trim('/').Split('/');
        IFormCollection form = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : null;
        JsonObject reply;
        lock (World.Lock)
        {
            if (path.Length == 1)
            {
                Team team = World.ByToken(form?["duelToken"]);
                if (team == null) { context.Response.StatusCode = 401; return; }
                var ticket = new Ticket { id = Guid.NewGuid().ToString("N"), team = team, created = World.Now };
                tickets[ticket.id] = ticket;
                reply = new JsonObject { ["ticketId"] = ticket.id };
            }
            else if (!tickets.TryGetValue(path[1], out Ticket ticket)) { context.Response.StatusCode = 404; return; }
            else if (path.Length == 3 && path[2] == "stop")
            {
                if (ticket.status == "SEARCHING") ticket.status = "CANCELLED";
                reply = new JsonObject { ["status"] = ticket.status };
            }
            else reply = Poll(ticket);
        }
        context.Response.ContentType = "application/json";
        await context.Response.WriteAsync(reply.ToJsonString());
    }

    private static JsonObject Poll(Ticket ticket)
    {
        double waited = (World.Now - ticket.created) / 1000.0;
        if (ticket.status == "SEARCHING" && waited >= BotAfterSeconds)
        {
            Team opponent = World.Teams.Where(t => t.isBot).OrderBy(t => Math.Abs(t.duelPoint - ticket.team.duelPoint)).First();
            ticket.sessionId = MatchServer.NewMatch(ticket.team, opponent);
            ticket.status = "COMPLETED";
        }
        else if (ticket.status == "SEARCHING" && waited >= TimeoutSeconds)
            ticket.status = "TIMED_OUT";

        var reply = new JsonObject { ["status"] = ticket.status };
        if (ticket.status == "COMPLETED")
        {
            reply["ipAddress"] = "127.0.0.1";
            reply["port"] = MatchServer.Port;
            reply["playerSessionId"] = ticket.sessionId;
        }
        return reply;
    }
}
