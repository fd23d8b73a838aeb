// The server stand-in's state: its game data (Data/*.json) and the teams, with their inventories,
// decks, friends, mails and replays, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace DuelServer;

public class Owned
{
    public int freeCnt;
    public int paidCnt;
    public int lv;
    public int Total { get { return freeCnt + paidCnt; } }
}

public class Schedule
{
    public string tag;
    public long time;
    public JsonArray takeList;
}

public class Message
{
    public int id;
    public bool isGift;
    public string title;
    public string content;
    public string assetCode;
    public int cnt;
    public long recvDate;
    public bool isNew = true;
}

public class Team
{
    public int teamId;
    public string teamName;
    public int lv = 1;
    public int duelPoint = 1000;
    public int winCnt, loseCnt, drawCnt;
    public string inviteId;
    public string uid;
    public string duelToken;
    public bool isBot;
    public bool asksFriendship;
    public Dictionary<string, Owned> assets = new Dictionary<string, Owned>();
    public List<Schedule> schedules = new List<Schedule>();
    public List<string> deck = new List<string>();
    public HashSet<int> friends = new HashSet<int>();
    public Dictionary<int, long> requests = new Dictionary<int, long>();
    public List<Message> messages = new List<Message>();

    public int Count(string assetCode) { return assets.TryGetValue(assetCode, out Owned o) ? o.Total : 0; }

    public void Add(string assetCode, int cnt)
    {
        if (!assets.TryGetValue(assetCode, out Owned o)) assets[assetCode] = o = new Owned { lv = World.IsCard(assetCode) ? 1 : 0 };
        o.freeCnt += cnt;
        if (o.Total <= 0 && !World.IsCard(assetCode)) assets.Remove(assetCode);
    }

    /// <summary>Spends free counts first, then paid ones.</summary>
    public void Spend(string assetCode, int cnt)
    {
        Owned o = assets[assetCode];
        int free = Math.Min(o.freeCnt, cnt);
        o.freeCnt -= free;
        o.paidCnt -= cnt - free;
        if (o.Total <= 0 && !World.IsCard(assetCode)) assets.Remove(assetCode);
    }

    public JsonObject Info()
    {
        return new JsonObject { ["teamName"] = teamName, ["lv"] = lv, ["teamId"] = teamId, ["duelPoint"] = duelPoint,
            ["winCnt"] = winCnt, ["loseCnt"] = loseCnt, ["drawCnt"] = drawCnt, ["inviteId"] = inviteId };
    }

    public JsonObject OwnAsset(string code)
    {
        Owned o = assets[code];
        var attachments = new JsonArray();
        if (World.IsCard(code)) attachments.Add(new JsonObject { ["assetCode"] = World.Constant("lvAssetCode"), ["cnt"] = o.lv });
        return new JsonObject { ["assetCode"] = code, ["freeCnt"] = o.freeCnt, ["paidCnt"] = o.paidCnt, ["attachments"] = attachments };
    }

    public JsonArray OwnAssets() { return new JsonArray(assets.Keys.Select(k => (JsonNode)OwnAsset(k)).ToArray()); }

    public JsonObject Inventory()
    {
        var schedulesJson = new JsonArray(schedules.Select(s => (JsonNode)new JsonObject { ["time"] = s.time, ["tag"] = s.tag, ["takeList"] = s.takeList.DeepClone() }).ToArray());
        return new JsonObject { ["ownAssets"] = OwnAssets(), ["deliverySchedules"] = schedulesJson };
    }

    public JsonObject Deck()
    {
        return new JsonObject { ["deckUnits"] = new JsonArray(deck.Select((c, i) => (JsonNode)new JsonObject { ["assetCode"] = c, ["no"] = i + 1 }).ToArray()) };
    }

    /// <summary>Another team's profile: its team info, deck and owned cards.</summary>
    public JsonObject Detail()
    {
        JsonObject detail = Info();
        detail["deckUnits"] = Deck()["deckUnits"].DeepClone();
        detail["ownAssets"] = new JsonArray(deck.Select(c => (JsonNode)OwnAsset(c)).ToArray());
        return detail;
    }
}

public static class World
{
    public static readonly object Lock = new object();
    public static readonly List<Team> Teams = new List<Team>();
    public static readonly List<JsonObject> Replays = new List<JsonObject>();
    private static readonly Dictionary<string, JsonObject> meta = new Dictionary<string, JsonObject>();
    private static JsonObject constants;
    private static JsonObject newTeam;
    private static JsonObject shop;
    private static readonly Random random = new Random();
    private static int nextMessageId = 1;

    public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

    public static void Load(string dataDir)
    {
        Teams.Clear();
        Replays.Clear();
        foreach (string key in new[] { "Asset", "Exchange", "LvInfo", "Product" })
            meta[key] = Read(dataDir, key + ".json").AsObject();
        constants = Read(dataDir, "gameConstants.json").AsObject();
        newTeam = Read(dataDir, "newTeam.json").AsObject();
        shop = Read(dataDir, "shop.json").AsObject();
        foreach (JsonNode t in Read(dataDir, "teams.json").AsArray())
        {
            Team team = NewTeam(null, (string)t["teamName"]);
            team.lv = (int)t["lv"];
            team.duelPoint = (int)t["duelPoint"];
            team.inviteId = (string)t["inviteId"];
            team.isBot = true;
            team.asksFriendship = (bool?)t["requestsFriend"] ?? false;
        }
    }

    private static JsonNode Read(string dir, string file) { return JsonNode.Parse(File.ReadAllText(Path.Combine(dir, file))); }

    public static JsonObject Meta(string key) { return meta.TryGetValue(key, out JsonObject m) ? m : null; }
    public static JsonObject Constants { get { return constants; } }
    public static JsonObject Shop { get { return shop; } }
    public static string Constant(string key) { return (string)constants[key]; }

    public static JsonObject Asset(string code) { return Meta("Asset")["info"].AsArray().Select(a => a.AsObject()).FirstOrDefault(a => (string)a["assetCode"] == code); }
    public static JsonObject Exchange(string id) { return Meta("Exchange")["info"].AsArray().Select(a => a.AsObject()).FirstOrDefault(a => (string)a["exchangeId"] == id); }
    public static IEnumerable<string> Attrs(JsonObject asset) { return asset["assetAttrs"].AsArray().Select(a => (string)a); }
    public static bool IsCard(string code) { JsonObject a = Asset(code); return a != null && Attrs(a).Contains("CARD"); }

    public static int LvCnt(string lvInfoId, int lv)
    {
        JsonNode info = Meta("LvInfo")["info"].AsArray().First(i => (string)i["lvInfoId"] == lvInfoId);
        JsonNode row = info["lvCnts"].AsArray().FirstOrDefault(r => (int)r["lv"] == lv);
        return row == null ? -1 : (int)row["cnt"];
    }

    /// <summary>A card's stat at a level, from its DuelCardStatFeature.</summary>
    public static int Stat(string card, string attribute, int lv)
    {
        JsonNode feature = Asset(card)["features"].AsArray().First(f => (string)f["_type"] == "DuelCardStatFeature" && (string)f["attribute"] == attribute);
        return (int)feature["stats"][lv - 1];
    }

    public static Team NewTeam(string uid, string name)
    {
        var team = new Team { teamId = Teams.Count + 1, uid = uid, teamName = name };
        team.teamName = name ?? "Team" + team.teamId;
        team.inviteId = "T" + (1000 + team.teamId);
        foreach (var pair in newTeam["assets"].AsObject()) team.Add(pair.Key, (int)pair.Value);
        team.deck.AddRange(newTeam["deck"].AsArray().Select(c => (string)c));
        foreach (JsonNode s in newTeam["schedules"].AsArray())
            team.schedules.Add(new Schedule { tag = (string)s["tag"], time = Now + (long)s["after"] * 1000, takeList = s["takeList"].DeepClone().AsArray() });
        foreach (JsonNode m in newTeam["mails"].AsArray())
            team.messages.Add(new Message { id = nextMessageId++, title = (string)m["title"], content = (string)m["contents"], assetCode = (string)m["assetCode"], cnt = (int)m["cnt"], recvDate = Now });
        foreach (JsonNode g in newTeam["gifts"].AsArray())
            team.messages.Add(new Message { id = nextMessageId++, isGift = true, title = (string)g["title"], content = "", assetCode = (string)g["assetCode"], cnt = (int)g["cnt"], recvDate = Now - 1000 });
        Teams.Add(team);
        // A team of the world that asks for friendship asks every new team.
        if (uid != null) foreach (Team other in Teams.Where(t => t.asksFriendship)) team.requests[other.teamId] = Now;
        return team;
    }

    public static Team ByUid(string uid) { return Teams.FirstOrDefault(t => t.uid == uid && uid != null); }
    public static Team ByToken(string token) { return Teams.FirstOrDefault(t => t.duelToken == token && !string.IsNullOrEmpty(token)); }
    public static Team ById(int id) { return Teams.FirstOrDefault(t => t.teamId == id); }

    /// <summary>Cards drawn for a pack: per AssetAttrProbFeature entry, cnt cards of that attribute with its probability (else any card).</summary>
    public static List<string> DrawPack(string packCode)
    {
        var drawn = new List<string>();
        JsonNode feature = Asset(packCode)["features"].AsArray().First(f => (string)f["_type"] == "AssetAttrProbFeature");
        List<string> cards = Meta("Asset")["info"].AsArray().Select(a => a.AsObject()).Where(a => Attrs(a).Contains("CARD")).Select(a => (string)a["assetCode"]).ToList();
        foreach (JsonNode prob in feature["assets"].AsArray())
            for (int i = 0; i < (int)prob["cnt"]; i++)
            {
                string attr = (string)prob["assetAttr"];
                List<string> pool = random.NextDouble() < (double)prob["prob"] ? cards.Where(c => Attrs(Asset(c)).Contains(attr)).ToList() : cards;
                drawn.Add(pool[random.Next(pool.Count)]);
            }
        return drawn;
    }
}
