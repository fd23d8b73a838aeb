// Stand-in of the game's backend REST API (/duel/api/...): every reply is the envelope
// {resultCode, resultMsg, time, data, errorParams} that the client's PelveVioCMD reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;

namespace DuelServer;

public class Fail : Exception
{
    public readonly JsonObject errorParams;
    public Fail(string code, JsonObject errorParams = null) : base(code) { this.errorParams = errorParams; }
}

public class Request
{
    public string path;
    public Dictionary<string, string> form;
    public Team team;
    public string this[string field] { get { return form.TryGetValue(field, out string v) ? v : null; } }
}

public static class Backend
{
    /// <summary>When set, the date that a maintenance lasts until: every request is answered SERVER_MAINTENANCE.</summary>
    public static string Maintenance;

    /// <summary>When set, the lowest client version taken: a request of a lower version is answered INVALID_CLIENT_VERSION.</summary>
    public static Version MinVersion;

    private static readonly List<(string method, Regex path, Func<Request, Match, JsonNode> handler, bool signedIn)> routes = new List<(string, Regex, Func<Request, Match, JsonNode>, bool)>();

    private static void Route(string method, string pattern, Func<Request, Match, JsonNode> handler, bool signedIn = true)
    {
        routes.Add((method, new Regex("^" + pattern + "$"), handler, signedIn));
    }

    static Backend()
    {
        Route("POST", "/auth", (r, m) => SignIn(r, false), false);
        Route("POST", "/auth/@guest", (r, m) => SignIn(r, true), false);
        Route("POST", "/auth/@uid", (r, m) => SignIn(r, true), false);
        Route("POST", "/teams/@new", (r, m) => RegisterTeam(r), false);
        Route("POST", "/auth/refresh", (r, m) => AuthReply(r.team));
        Route("POST", "/auth/transit", (r, m) => Transit(r), false);
        Route("GET", "/meta", (r, m) => new JsonArray(new[] { "Asset", "Exchange", "LvInfo", "Product" }.Select(k => (JsonNode)new JsonObject { ["key"] = k, ["hash"] = (string)World.Meta(k)["hash"] }).ToArray()), false);
        Route("GET", "/meta/(\\w+)", (r, m) => World.Meta(m.Groups[1].Value)?.DeepClone() ?? throw new Fail("NOT_EXIST_META"), false);
        Route("GET", "/inventory", (r, m) => r.team.Inventory());
        Route("GET", "/deck", (r, m) => r.team.Deck());
        Route("POST", "/deck/@all", (r, m) => ChangeDeck(r));
        Route("POST", "/deck/lvUp/(\\w+)", (r, m) => LvUp(r.team, m.Groups[1].Value));
        Route("GET", "/main", (r, m) => new JsonObject { ["postboxNoti"] = r.team.messages.Count(x => x.isNew), ["friendReqNoti"] = r.team.requests.Count });
        Route("GET", "/teams/@me", (r, m) => new JsonObject { ["team"] = r.team.Info() });
        Route("GET", "/teams/(\\d+)", (r, m) => new JsonObject { ["teamDetail"] = (World.ById(int.Parse(m.Groups[1].Value)) ?? throw new Fail("NOT_EXIST_TEAM")).Detail() });
        Route("POST", "/teams/@me/teamName", (r, m) => ChangeName(r));
        Route("GET", "/shop", (r, m) => World.Shop.DeepClone());
        Route("POST", "/exchanges/(\\w+)", (r, m) => Exchange(r.team, m.Groups[1].Value, r["targetTag"]));
        Route("GET", "/products/(\\w+)/checkBuyable", (r, m) => new JsonObject { ["buyable"] = Product(m.Groups[1].Value) != null });
        Route("POST", "/products/(\\w+)/buy", (r, m) => BuyProduct(r, m.Groups[1].Value));
        Route("POST", "/inventory/deliverySchedules/(\\w+)", (r, m) => RecvSchedule(r.team, m.Groups[1].Value));
        Route("GET", "/friends", (r, m) => new JsonObject { ["friends"] = Friends(r.team.friends.Select(id => (id, World.Now))) });
        Route("GET", "/friends/requests/@recv", (r, m) => new JsonObject { ["requests"] = Friends(r.team.requests.Select(p => (p.Key, p.Value))) });
        Route("POST", "/friends/invites/(\\w+)", (r, m) => Invite(r.team, m.Groups[1].Value));
        Route("POST", "/friends/requests/(\\d+)/(accept|deny)", (r, m) => Answer(r.team, int.Parse(m.Groups[1].Value), m.Groups[2].Value == "accept"));
        Route("POST", "/friends/(\\d+)/remove", (r, m) => RemoveFriend(r.team, int.Parse(m.Groups[1].Value)));
        Route("GET", "/dailyRanks", (r, m) => Ranks());
        Route("GET", "/postbox", (r, m) => Postbox(r.team));
        Route("POST", "/postbox/(mails|gifts)/(\\d+)", (r, m) => Collect(r.team, m.Groups[1].Value == "gifts", int.Parse(m.Groups[2].Value)));
        Route("GET", "/game/replay", (r, m) => new JsonObject { ["replays"] = new JsonArray(World.Replays.Where(x => Involves(x, r.team)).Select(x => (JsonNode)Without(x, "replayData")).ToArray()) });
        Route("GET", "/game/replay/(\\d+)", (r, m) => new JsonObject { ["replay"] = World.Replays.FirstOrDefault(x => (int)x["gameReplayId"] == int.Parse(m.Groups[1].Value))?.DeepClone() ?? throw new Fail("NOT_EXIST_REPLAY") });
    }

    /// <summary>Answers one request of the client.</summary>
    public static async System.Threading.Tasks.Task Handle(HttpContext context)
    {
        var request = new Request { path = context.Request.Path.Value.Substring("/duel/api".Length), form = new Dictionary<string, string>() };
        if (context.Request.HasFormContentType)
            foreach (var field in await context.Request.ReadFormAsync()) request.form[field.Key] = field.Value.ToString();
        string token = context.Request.Headers["duelToken"].ToString();

        var reply = new JsonObject { ["resultCode"] = "SUCCESS", ["resultMsg"] = "", ["time"] = World.Now };
        lock (World.Lock)
        {
            try
            {
                if (Maintenance != null)
                    throw new Fail("SERVER_MAINTENANCE", new JsonObject { ["date"] = Maintenance, ["descr"] = "The game is under maintenance. Please come back later." });
                string version = request["version"] ?? context.Request.Query["version"].FirstOrDefault();
                // The server takes no lower version, so the update is mandatory.
                if (MinVersion != null && version != null && Version.Parse(version) < MinVersion)
                    throw new Fail("INVALID_CLIENT_VERSION", new JsonObject { ["descr"] = "A new version of the game is out. Please update to play.",
                        ["updateUrl"] = "https://store.example/duel-baseball", ["mandatory"] = true });
                var route = routes.FirstOrDefault(x => x.method == context.Request.Method && x.path.IsMatch(request.path));
                if (route.handler == null) throw new Fail("NOT_FOUND");
                request.team = World.ByToken(token);
                if (route.signedIn && request.team == null) throw new Fail("INVALID_SESSION");
                reply["data"] = route.handler(request, route.path.Match(request.path));
            }
            catch (Fail f)
            {
                reply["resultCode"] = f.Message;
                reply["errorParams"] = f.errorParams ?? new JsonObject();
            }
        }
        context.Response.ContentType = "application/json";
        await context.Response.WriteAsync(reply.ToJsonString());
    }

    // ---- sign-in ----

    /// <summary>The sign-in stand-ins give the ID token "local-id-token.&lt;uid&gt;".</summary>
    private static void CheckToken(Request r, string uid)
    {
        if (r["idToken"] != "local-id-token." + uid) throw new Fail("INVALID_SESSION_KEY");
    }

    private static JsonNode SignIn(Request r, bool guest)
    {
        CheckToken(r, r["uid"]);
        Team team = World.ByUid(r["uid"]) ?? throw new Fail("NOT_CREATE_TEAM");
        return AuthReply(team);
    }

    private static JsonNode RegisterTeam(Request r)
    {
        CheckToken(r, r["uid"]);
        return AuthReply(World.ByUid(r["uid"]) ?? World.NewTeam(r["uid"], null));
    }

    private static JsonObject AuthReply(Team team)
    {
        team.duelToken = Guid.NewGuid().ToString("N");
        return new JsonObject { ["duelToken"] = team.duelToken, ["fid"] = "F" + team.teamId.ToString("D6"),
            ["gameConstants"] = World.Constants.DeepClone(), ["team"] = team.Info() };
    }

    /// <summary>A guest's team moves to the account it links to; an account that has a team already
    /// keeps it, and with force the guest's is left.</summary>
    private static JsonNode Transit(Request r)
    {
        CheckToken(r, r["uid"]);
        Team guest = World.ByUid(r["guestUid"]) ?? throw new Fail("INVALID_GUEST");
        Team existing = World.ByUid(r["uid"]);
        if (existing != null && existing != guest)
        {
            if (r["force"] != "true") throw new Fail("TRANSITION");
            return AuthReply(existing);
        }
        guest.uid = r["uid"];
        return AuthReply(guest);
    }

    // ---- deck and cards ----

    private const int DeckSize = 8;

    private static JsonNode ChangeDeck(Request r)
    {
        List<string> units = (r["deckUnits"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
        foreach (string code in units)
            if (!World.IsCard(code) || r.team.Count(code) <= 0) throw new Fail("NOT_EXIST_OWN_ASSET", new JsonObject { ["assetCode"] = code });
        if (units.Count != DeckSize || units.Distinct().Count() != units.Count) throw new Fail("ASSET_DECK_CONSTRAINTS");
        r.team.deck = units;
        return r.team.Deck();
    }

    /// <summary>The next level needs the level info's card count, and the level-up exchange's price.</summary>
    private static JsonNode LvUp(Team team, string card)
    {
        if (!World.IsCard(card) || team.Count(card) <= 0) throw new Fail("NOT_EXIST_OWN_ASSET", new JsonObject { ["assetCode"] = card });
        Owned owned = team.assets[card];
        string lvInfoId = (string)World.Asset(card)["features"].AsArray().First(f => (string)f["_type"] == "DuelCardInitFeature")["lvInfoId"];
        int need = World.LvCnt(lvInfoId, owned.lv + 1);
        if (need < 0) throw new Fail("MAX_LEVEL");
        if (owned.Total < need) throw new Fail("NOT_ENOUGH_ASSET_CNT", new JsonObject { ["assetCode"] = card });
        JsonObject exchange = World.Exchange(World.Constant("lvUpExchangePrefix") + lvInfoId + "_" + (owned.lv + 1));
        Pay(team, exchange["giveList"].AsArray());
        owned.lv++;
        return new JsonObject { ["ownAsset"] = team.OwnAsset(card) };
    }

    // ---- exchanges, shop and deliveries ----

    private static void Pay(Team team, JsonArray giveList)
    {
        foreach (JsonNode give in giveList)
            if (team.Count((string)give["assetCode"]) < (int)give["cnt"])
                throw new Fail("NOT_ENOUGH_ASSET_CNT", new JsonObject { ["assetCode"] = (string)give["assetCode"] });
        foreach (JsonNode give in giveList) team.Spend((string)give["assetCode"], (int)give["cnt"]);
    }

    /// <summary>Gives the take list; a pack is opened at once into the cards drawn from it.</summary>
    private static JsonArray Take(Team team, JsonArray takeList)
    {
        var results = new JsonArray();
        foreach (JsonNode take in takeList)
        {
            string code = (string)take["assetCode"];
            int cnt = (int)take["cnt"];
            var result = new JsonObject { ["assetCode"] = code, ["cnt"] = cnt, ["useResults"] = new JsonArray() };
            if (World.Attrs(World.Asset(code)).Contains("PACK"))
            {
                var cards = new JsonArray();
                for (int i = 0; i < cnt; i++)
                    foreach (string card in World.DrawPack(code)) { team.Add(card, 1); cards.Add(new JsonObject { ["assetCode"] = card, ["cnt"] = 1 }); }
                result["useResults"].AsArray().Add(new JsonObject { ["_type"] = "AssetCntsActionResult", ["assetCnts"] = cards });
            }
            else team.Add(code, cnt);
            results.Add(result);
        }
        return results;
    }

    /// <summary>A reward exchange whose ticket the team no longer holds is one already taken.</summary>
    private static JsonNode Exchange(Team team, string exchangeId, string targetTag)
    {
        JsonObject exchange = World.Exchange(exchangeId) ?? throw new Fail("NOT_EXIST_SHOP_EXCHANGE");
        JsonArray giveList = exchange["giveList"].AsArray();
        foreach (JsonNode give in giveList)
        {
            string code = (string)give["assetCode"];
            bool currency = code == World.Constant("apAssetCode") || code == World.Constant("cashAssetCode") || code == World.Constant("homePlateAssetCode");
            if (!currency && team.Count(code) < (int)give["cnt"]) throw new Fail("EXCHANGE_RESTIRCTION");
        }
        Schedule schedule = null;
        if (targetTag != null)
            schedule = team.schedules.FirstOrDefault(s => s.tag == targetTag) ?? throw new Fail("NOT_EXIST_DELIVERY_SCHEDULE");
        Pay(team, giveList);
        if (schedule != null)
        {
            // Finishing now: the schedule's delivery is taken at once.
            team.schedules.Remove(schedule);
            Take(team, schedule.takeList);
        }
        // The home plate reward's next ticket comes an hour later.
        if (exchangeId == World.Constant("homePlateRewardExchange"))
            team.schedules.Add(new Schedule { tag = World.Constant("homePlateRewardTag"), time = World.Now + 3600 * 1000,
                takeList = new JsonArray(new JsonObject { ["assetCode"] = World.Constant("homePlateRewardTicketAssetCode"), ["cnt"] = 1 }) });
        return new JsonObject { ["takeResults"] = Take(team, exchange["takeList"].AsArray()) };
    }

    private static JsonObject Product(string productId)
    {
        return World.Meta("Product")["info"].AsArray().Select(p => p.AsObject()).FirstOrDefault(p => (string)p["productId"] == productId);
    }

    /// <summary>A store purchase: the receipt must name the product's store transaction.</summary>
    private static JsonNode BuyProduct(Request r, string productId)
    {
        JsonObject product = Product(productId) ?? throw new Fail("NOT_EXIST_PRODUCT");
        if (string.IsNullOrEmpty(r["receipt"]) || !r["receipt"].Contains("TransactionID")) throw new Fail("INVALID_RECEIPT");
        JsonObject exchange = World.Exchange((string)product["exchangeId"]);
        return new JsonObject { ["result"] = new JsonObject { ["takeResults"] = Take(r.team, exchange["takeList"].AsArray()) } };
    }

    private static JsonNode RecvSchedule(Team team, string tag)
    {
        Schedule schedule = team.schedules.FirstOrDefault(s => s.tag == tag) ?? throw new Fail("NOT_EXIST_DELIVERY_SCHEDULE");
        if (schedule.time > World.Now) throw new Fail("NOT_YET_DELIVERY_TIME");
        team.schedules.Remove(schedule);
        return new JsonObject { ["takeResults"] = Take(team, schedule.takeList) };
    }

    // ---- friends, ranks, postbox and team name ----

    private static JsonArray Friends(IEnumerable<(int id, long date)> teams)
    {
        return new JsonArray(teams.Select(p => (World.ById(p.id), p.date)).Where(p => p.Item1 != null).Select(p =>
        {
            JsonObject f = p.Item1.Info();
            f["date"] = p.date;
            return (JsonNode)f;
        }).ToArray());
    }

    private static JsonNode Invite(Team team, string inviteId)
    {
        Team other = World.Teams.FirstOrDefault(t => t.inviteId == inviteId) ?? throw new Fail("NOT_EXIST_TEAM");
        if (other == team) throw new Fail("NOT_EXIST_TEAM");
        if (team.friends.Contains(other.teamId)) throw new Fail("ALREADY_FRIEND");
        if (other.requests.ContainsKey(team.teamId)) throw new Fail("ALREADY_REQUESTED");
        other.requests[team.teamId] = World.Now;
        // A team of the world answers at once.
        if (other.isBot) Answer(other, team.teamId, true);
        return new JsonObject { ["friendTeamId"] = other.teamId };
    }

    private static JsonNode Answer(Team team, int otherId, bool accept)
    {
        if (!team.requests.Remove(otherId)) throw new Fail("NOT_EXIST_FRIEND_REQUEST");
        Team other = World.ById(otherId);
        if (accept && other != null) { team.friends.Add(otherId); other.friends.Add(team.teamId); }
        return new JsonObject { ["friendTeamId"] = otherId };
    }

    private static JsonNode RemoveFriend(Team team, int otherId)
    {
        if (!team.friends.Remove(otherId)) throw new Fail("NOT_EXIST_FRIEND");
        World.ById(otherId)?.friends.Remove(team.teamId);
        return new JsonObject { ["friendTeamId"] = otherId };
    }

    private static JsonNode Ranks()
    {
        int rank = 0;
        return new JsonObject { ["ranks"] = new JsonArray(World.Teams.OrderByDescending(t => t.duelPoint).Select(t => (JsonNode)new JsonObject {
            ["rank"] = ++rank, ["teamId"] = t.teamId, ["duelPoint"] = t.duelPoint, ["lv"] = t.lv, ["teamName"] = t.teamName }).ToArray()) };
    }

    private static JsonObject Postbox(Team team)
    {
        JsonObject Entry(Message m)
        {
            var e = new JsonObject { ["title"] = m.title, ["content"] = m.content, ["recvDate"] = m.recvDate, ["expireDate"] = m.recvDate + 7L * 24 * 3600 * 1000,
                ["assetCnts"] = new JsonArray(new JsonObject { ["assetCode"] = m.assetCode, ["cnt"] = m.cnt }) };
            if (m.isGift) e["teamGiftId"] = m.id; else { e["mailId"] = m.id; e["url"] = ""; e["isNew"] = m.isNew; }
            return e;
        }
        return new JsonObject { ["mails"] = new JsonArray(team.messages.Where(m => !m.isGift).Select(m => (JsonNode)Entry(m)).ToArray()),
                                ["gifts"] = new JsonArray(team.messages.Where(m => m.isGift).Select(m => (JsonNode)Entry(m)).ToArray()) };
    }

    /// <summary>Collecting a mail or gift gives its assets, once.</summary>
    private static JsonNode Collect(Team team, bool gift, int id)
    {
        Message m = team.messages.FirstOrDefault(x => x.id == id && x.isGift == gift);
        if (m == null) throw new Fail(gift ? "NOT_EXIST_GIFT" : "NOT_EXIST_MAIL");
        if (!m.isNew) throw new Fail("ALREADY_RECV_MAIL");
        // A mail stays in the postbox, read; a gift leaves it.
        m.isNew = false;
        if (gift) team.messages.Remove(m);
        team.Add(m.assetCode, m.cnt);
        return Postbox(team);
    }

    /// <summary>A name of 2 to 12 letters or digits; changing it spends the name-change ticket.</summary>
    private static JsonNode ChangeName(Request r)
    {
        string name = r["newTeamName"] ?? "";
        if (!Regex.IsMatch(name, "^[\\p{L}\\p{N} ]{2,15}$") || World.Teams.Any(t => t.teamName == name)) throw new Fail("INVALID_TEAM_NAME");
        string ticket = World.Constant("changeTeamNameTicket");
        if (r.team.Count(ticket) <= 0) throw new Fail("CANNOT_CHANGE_TEAM_NAME");
        r.team.Spend(ticket, 1);
        r.team.teamName = name;
        return new JsonObject { ["team"] = r.team.Info() };
    }

    private static bool Involves(JsonObject replay, Team team)
    {
        return (int)replay["homeTeamId"] == team.teamId || (int)replay["awayTeamId"] == team.teamId;
    }

    private static JsonObject Without(JsonObject o, string field)
    {
        JsonObject copy = o.DeepClone().AsObject();
        copy.Remove(field);
        return copy;
    }
}
