// Stand-in of the match server: a TCP server in the UNET client's framing (the body's size as a
// ushort, the message type as a short, then the body: one JSON text, its length as a ushort before
// it). It checks the login, starts the match from the player's side, deals each turn's cards, plays
// the bot's side, works out each play by plain rules, ends the game, records it for the replay list
// and settles the duel points and rewards with the backend's teams.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace DuelServer;

public static class MatchServer
{
    public const short CS_Login = 1047, CS_MatchStart = 1048, CS_TurnReady = 1049, CS_Play = 1050, CS_Chat = 1051;
    public const short SC_LoginResult = 3047, SC_MatchSuccess = 3048, SC_TurnStart = 3049, SC_PlayResult = 3050, SC_ExitOpponent = 3051, SC_Chat = 3052;

    /// <summary>Refuses every login, as a server that can't take the player would.</summary>
    public static bool RefuseLogins;

    private static readonly Dictionary<string, Duel> sessions = new Dictionary<string, Duel>();
    private static TcpListener listener;

    public static int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public static void Start()
    {
        if (listener != null) return;
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    public static string NewMatch(Team player, Team bot)
    {
        string session = Guid.NewGuid().ToString("N");
        sessions[session] = new Duel(player, bot);
        return session;
    }

    /// <summary>The opponent leaves every match in play.</summary>
    public static void OpponentsLeave()
    {
        lock (World.Lock)
            foreach (Duel match in sessions.Values.Distinct()) match.OpponentLeaves();
    }

    private static void Serve(TcpClient client)
    {
        Stream stream = client.GetStream();
        Duel match = null;
        try
        {
            var head = new byte[4];
            while (ReadExactly(stream, head))
            {
                var body = new byte[BitConverter.ToUInt16(head, 0)];
                if (!ReadExactly(stream, body)) break;
                short type = BitConverter.ToInt16(head, 2);
                JsonObject msg = JsonNode.Parse(Encoding.UTF8.GetString(body, 2, body.Length - 2)).AsObject();
                lock (World.Lock)
                {
                    if (type == CS_Login)
                    {
                        sessions.TryGetValue((string)msg["PlayerSessionID"] ?? "", out match);
                        bool ok = !RefuseLogins && match != null && (string)msg["PlayerID"] == match.player.duelToken;
                        if (ok) match.Connect(stream); else match = null;
                        Send(stream, SC_LoginResult, new JsonObject { ["IsSuccess"] = ok });
                    }
                    else match?.Receive(type, msg);
                }
            }
        }
        catch (IOException) { }
        lock (World.Lock) match?.PlayerLeft();
        client.Close();
    }

    private static bool ReadExactly(Stream s, byte[] buf)
    {
        for (int got = 0; got < buf.Length;)
        {
            int r = s.Read(buf, got, buf.Length - got);
            if (r == 0) return false;
            got += r;
        }
        return true;
    }

    public static void Send(Stream stream, short type, JsonObject msg)
    {
        byte[] json = Encoding.UTF8.GetBytes(msg.ToJsonString());
        var frame = new MemoryStream();
        frame.Write(BitConverter.GetBytes((ushort)(json.Length + 2)));
        frame.Write(BitConverter.GetBytes(type));
        frame.Write(BitConverter.GetBytes((ushort)json.Length));
        frame.Write(json);
        try { stream.Write(frame.ToArray()); } catch (IOException) { } catch (ObjectDisposedException) { }
    }
}

/// <summary>One match between the player and a bot, played by the rules below.</summary>
public class Duel
{
    /// <summary>Innings in a game.</summary>
    public static int Innings = 3;
    // Each turn starts with at least the dearest card's cost (3), so every card dealt can be played.
    private const int HandSize = 5, StartCost = 3, CostPerTurn = 3, MaxCost = 10;
    private const int NONE = 0, B1 = 1, HOME = 4;

    public readonly Team player, bot;
    private readonly bool playerIsHome;
    private readonly Random random = new Random();
    private readonly List<JsonObject> events = new List<JsonObject>();
    private readonly int[] runnerBase = new int[4];
    private readonly int[] cost = { StartCost, StartCost };
    private Stream stream;
    private int inning = 1, top = 0, balls, strikes, outs, homeScore, awayScore, turn, battingOrder;
    private bool ended;
    private readonly List<JsonObject>[] hands = { new List<JsonObject>(), new List<JsonObject>() };

    public Duel(Team player, Team bot)
    {
        this.player = player;
        this.bot = bot;
        playerIsHome = random.Next(2) == 0;
    }

    private int Side(Team team) { return team == player ? 0 : 1; }
    private Team Home { get { return playerIsHome ? player : bot; } }
    private Team Away { get { return playerIsHome ? bot : player; } }
    private Team Batting { get { return top == 0 ? Away : Home; } }

    public void Connect(Stream s) { stream = s; }

    /// <summary>A card of the team's deck at its level, as the client's TacticCard reads it.</summary>
    private static JsonObject Card(Team team, string code)
    {
        JsonObject asset = World.Asset(code);
        List<string> attrs = World.Attrs(asset).ToList();
        int lv = Math.Max(team.assets.TryGetValue(code, out Owned o) ? o.lv : 1, 1);
        return new JsonObject {
            ["Name"] = code, ["Target"] = attrs.Contains("PITCHER") ? 4 : attrs.Contains("BATTER") ? 5 : 6,
            ["UseType"] = attrs.Contains("INSTANT") ? 19 : 20, ["Lv"] = lv, ["Cost"] = World.Stat(code, "CO", lv),
            ["IsAvailable"] = true, ["IsShown"] = true, ["IsDraw"] = true, ["IsActivateEffect"] = false, ["IsDestroy"] = false };
    }

    private JsonArray Deck(Team team) { return new JsonArray(team.deck.Select(c => (JsonNode)Card(team, c)).ToArray()); }

    private void Send(short type, JsonObject msg, Team to)
    {
        Record(type, msg, to, true);
        if (to == player && stream != null) MatchServer.Send(stream, type, msg);
    }

    /// <summary>Every message, to and from each side, goes into the match's record for its replay.</summary>
    private void Record(short type, JsonObject msg, Team side, bool isServer)
    {
        events.Add(new JsonObject { ["IsServer"] = isServer, ["HomeAway"] = side == Home ? 0 : 1, ["MsgType"] = type,
            ["ReplayMsg"] = msg.ToJsonString(), ["Time"] = World.Now });
    }

    public void Receive(short type, JsonObject msg)
    {
        if (ended) return;
        Record(type, msg, player, false);
        switch (type)
        {
            case MatchServer.CS_MatchStart:
                foreach (Team side in new[] { player, bot })
                {
                    Team other = side == player ? bot : player;
                    Send(MatchServer.SC_MatchSuccess, new JsonObject {
                        ["MyTeamName"] = side.teamName, ["MyTeamLv"] = side.lv, ["MyELO"] = side.duelPoint,
                        ["OpponentTeamName"] = other.teamName, ["OpponentTeamLv"] = other.lv, ["OpponentELO"] = other.duelPoint,
                        ["HomeAway"] = side == Home ? 0 : 1, ["MyTacticCardDeck"] = Deck(side), ["OpponentTacticCardDeck"] = Deck(other) }, side);
                }
                break;
            case MatchServer.CS_TurnReady:
                foreach (Team side in new[] { player, bot })
                {
                    List<JsonObject> cards = Enumerable.Range(0, HandSize).Select(i => Card(side, side.deck[(turn + i) % side.deck.Count])).ToList();
                    hands[Side(side)] = cards;
                    Send(MatchServer.SC_TurnStart, new JsonObject { ["MyDrawCards"] = new JsonArray(cards.Select(c => (JsonNode)c.DeepClone()).ToArray()),
                        ["RemainCost"] = cost[Side(side)] }, side);
                }
                break;
            case MatchServer.CS_Play:
                Play(msg["UseTacticCard"]?.AsObject());
                break;
            case MatchServer.CS_Chat:
                Send(MatchServer.SC_Chat, new JsonObject { ["EmoticonIndex"] = ((int)msg["EmoticonIndex"] + 1) % 4 }, player);
                break;
        }
    }

    /// <summary>
    /// Each side's card is worth its power (PW at its level) plus a die of 0 to 5; the batting
    /// side's lead decides the pitch: 9 or more a home run, 7 a triple, 5 a double, 3 a hit, 1 a
    /// ball, 0 or -1 an out in the field, less a strike.
    /// </summary>
    private void Play(JsonObject playerCard)
    {
        string playerCode = (string)playerCard?["Name"];
        if (playerCode == null || !hands[0].Any(c => (string)c["Name"] == playerCode)) playerCode = (string)hands[0][0]["Name"];
        JsonObject mine = Card(player, playerCode);
        // The bot plays a card of its hand that it can pay for, or its first.
        List<JsonObject> affordable = hands[1].Where(c => (int)c["Cost"] <= cost[1]).ToList();
        JsonObject theirs = (affordable.Count > 0 ? affordable[random.Next(affordable.Count)] : hands[1][0]).DeepClone().AsObject();
        Record(MatchServer.CS_Play, new JsonObject { ["UseTacticCard"] = theirs.DeepClone() }, bot, false);
        foreach (var (card, side) in new[] { (mine, 0), (theirs, 1) })
            cost[side] = Math.Max(0, cost[side] - (int)card["Cost"]);

        int Power(JsonObject card) { return World.Stat((string)card["Name"], "PW", (int)card["Lv"]) + random.Next(6); }
        bool playerBats = Batting == player;
        int lead = playerBats ? Power(mine) - Power(theirs) : Power(theirs) - Power(mine);
        (playerBats == lead > 0 ? mine : theirs)["IsActivateEffect"] = true;
        foreach (JsonObject card in new[] { mine, theirs })
            card["IsDestroy"] = (int)card["UseType"] == 19;

        var runners = new JsonArray();
        int[] before = (int[])runnerBase.Clone();
        bool sideChange = false, inningChange = false;
        string result;
        int runs = 0;
        if (lead >= 3)
        {
            int bases = lead >= 9 ? 4 : lead >= 7 ? 3 : lead >= 5 ? 2 : 1;
            result = bases == 4 ? "HOMERUN" : bases == 3 ? "TRIPLE_HIT" : bases == 2 ? "DOUBLE_HIT" : "HIT";
            runs = Advance(bases);
            balls = strikes = 0;
        }
        else if (lead >= 1)
        {
            balls++;
            result = balls == 4 ? "FOUR_BALL" : balls == 3 && strikes == 2 ? "FULL_COUNT" : balls == 3 ? "THREE_BALL" : "BALL";
            if (balls == 4) { runs = Walk(); balls = strikes = 0; }
        }
        else if (lead >= -1)
        {
            result = "OUT";
            outs++;
            balls = strikes = 0;
        }
        else
        {
            strikes++;
            result = strikes == 3 ? "STRIKE_OUT" : balls == 3 && strikes == 2 ? "FULL_COUNT" : strikes == 2 ? "TWO_STRIKE" : "STRIKE";
            if (strikes == 3) { outs++; balls = strikes = 0; }
        }
        if (top == 0) awayScore += runs; else homeScore += runs;
        for (int i = 0; i < 4; i++)
            runners.Add(new JsonObject { ["BattingOrder"] = i, ["CurrentBase"] = before[i], ["DestinationBase"] = runnerBase[i], ["IsOut"] = false });
        for (int i = 0; i < 4; i++) if (runnerBase[i] == HOME) runnerBase[i] = NONE;

        if (outs == 3)
        {
            sideChange = true;
            outs = balls = strikes = 0;
            Array.Clear(runnerBase);
            if (top == 1) { inning++; inningChange = true; }
            top = 1 - top;
        }
        ended = inning > Innings;
        turn++;
        for (int side = 0; side < 2; side++) cost[side] = Math.Min(MaxCost, cost[side] + CostPerTurn);

        foreach (Team side in new[] { player, bot })
        {
            bool isPlayer = side == player;
            var msg = new JsonObject {
                ["MyUseTacticCard"] = (isPlayer ? mine : theirs).DeepClone(), ["OpponentUseTacticCard"] = (isPlayer ? theirs : mine).DeepClone(),
                ["BattleResult"] = 0, ["PitchingResult"] = Enum(result), ["ReturnCost"] = 0, ["Runners"] = runners.DeepClone(),
                ["Inning"] = Math.Min(inning, Innings), ["InningMode"] = ended ? 1 : top, ["StrikeCount"] = strikes, ["BallCount"] = balls, ["OutCount"] = outs,
                ["HomeScore"] = homeScore, ["AwayScore"] = awayScore, ["IsOffensiveDefensiveChange"] = sideChange, ["IsInningChange"] = inningChange,
                ["IsGameEnd"] = ended, ["GameResult"] = ended ? Outcome(side) : 0, ["RewardData"] = ended ? Settle(side).ToJsonString() : "{}" };
            Send(MatchServer.SC_PlayResult, msg, side);
        }
        if (ended) Finish();
    }

    /// <summary>Moves every runner and the batter on; gives the runs that reached home.</summary>
    private int Advance(int bases)
    {
        int runs = 0;
        for (int i = 0; i < 4; i++)
            if (runnerBase[i] != NONE) { runnerBase[i] = Math.Min(HOME, runnerBase[i] + bases); if (runnerBase[i] == HOME) runs++; }
        int batter = FreeSlot();
        runnerBase[batter] = Math.Min(HOME, bases);
        if (runnerBase[batter] == HOME) runs++;
        return runs;
    }

    /// <summary>A walk: the batter takes first base and only forced runners move on.</summary>
    private int Walk()
    {
        int runs = 0;
        if (At(1) >= 0)
        {
            if (At(2) >= 0)
            {
                if (At(3) >= 0) { runnerBase[At(3)] = HOME; runs++; }
                runnerBase[At(2)] = 3;
            }
            runnerBase[At(1)] = 2;
        }
        runnerBase[FreeSlot()] = B1;
        return runs;
    }

    private int At(int b) { return Array.IndexOf(runnerBase, b); }

    private int FreeSlot()
    {
        for (int i = 0; i < 4; i++) { int slot = (battingOrder + i) % 4; if (runnerBase[slot] == NONE) { battingOrder = slot + 1; return slot; } }
        return 0;
    }

    /// <summary>The client's PitchingResultType value of the result.</summary>
    private static int Enum(string result)
    {
        string[] names = { "NONE", "STRIKE", "BALL", "FOUR_BALL", "STRIKE_OUT", "OUT", "HIT", "DOUBLE_HIT", "TRIPLE_HIT", "HOMERUN", "DOUBLE_PLAY",
            "INTENTIONAL_WALK", "PICK_OFF", "PITCH_OUT", "SACRIFICE_BUNT", "HIT_RUN", "STEAL_BASE", "FULL_COUNT", "TWO_STRIKE", "DEAD_BALL", "THREE_BALL" };
        return Array.IndexOf(names, result);
    }

    /// <summary>1 a win, 2 a loss, 3 a draw, from that side's view.</summary>
    private int Outcome(Team side)
    {
        int mine = side == Home ? homeScore : awayScore, theirs = side == Home ? awayScore : homeScore;
        return mine > theirs ? 1 : mine < theirs ? 2 : 3;
    }

    /// <summary>The duel points and rewards of the side, held by the backend from here on.</summary>
    private JsonObject Settle(Team side, bool opponentLeft = false)
    {
        int outcome = opponentLeft ? 1 : Outcome(side);
        int prev = side.duelPoint;
        side.duelPoint = Math.Max(0, prev + (outcome == 1 ? 20 : outcome == 2 ? -20 : 0));
        if (outcome == 1) side.winCnt++; else if (outcome == 2) side.loseCnt++; else side.drawCnt++;
        var rewards = new JsonArray();
        int ap = outcome == 1 ? 50 : 10;
        side.Add(World.Constant("apAssetCode"), ap);
        rewards.Add(new JsonObject { ["assetCode"] = World.Constant("apAssetCode"), ["cnt"] = ap });
        if (outcome == 1 && !side.schedules.Any(s => s.tag == World.Constant("victoryPackTag")))
            side.schedules.Add(new Schedule { tag = World.Constant("victoryPackTag"), time = World.Now + 1800 * 1000,
                takeList = new JsonArray(new JsonObject { ["assetCode"] = World.Constant("victoryRewardTicketAssetCode"), ["cnt"] = 1 }) });
        return new JsonObject { ["prevDuelPoint"] = prev, ["currDuelPoint"] = side.duelPoint, ["rewards"] = rewards };
    }

    /// <summary>The finished game goes into the replay list, with both decks and team names.</summary>
    private void Finish()
    {
        ended = true;
        var deckData = new JsonObject { ["HomeTacticCardDeck"] = Deck(Home), ["AwayTacticCardDeck"] = Deck(Away), ["HomeTeamLv"] = Home.lv, ["AwayTeamLv"] = Away.lv };
        World.Replays.Add(new JsonObject { ["gameReplayId"] = World.Replays.Count + 1, ["homeTeamName"] = Home.teamName, ["awayTeamName"] = Away.teamName,
            ["homeTeamId"] = Home.teamId, ["awayTeamId"] = Away.teamId, ["crtDate"] = World.Now, ["deckData"] = deckData.ToJsonString(),
            ["replayData"] = new JsonArray(events.Select(e => (JsonNode)e.DeepClone()).ToArray()).ToJsonString() });
    }

    public void OpponentLeaves()
    {
        if (ended) return;
        ended = true;
        Send(MatchServer.SC_ExitOpponent, new JsonObject { ["RewardData"] = Settle(player, true).ToJsonString() }, player);
        Finish();
    }

    /// <summary>A player who leaves a game in play loses it.</summary>
    public void PlayerLeft()
    {
        stream = null;
        if (ended || turn == 0) return;
        ended = true;
        player.loseCnt++;
        player.duelPoint = Math.Max(0, player.duelPoint - 20);
    }
}
