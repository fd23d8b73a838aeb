/*
 * Defines the message shapes exchanged with the server. CS types go from client to server and SC
 * types come back, and all of them are plain classes serialized to JSON by Newtonsoft. NetMsg is
 * the only UNET message: it carries that JSON as a single string. SCExitOpponent and SCPlayResult
 * hold their rewards as a further JSON string, which ConvertData parses with LitJson.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

public class CSChat : NetMsgBase
{
    public int EmoticonIndex;
}

public class CSLogin : NetMsgBase
{
    public string PlayerSessionID;
    public string PlayerID;
    public string TeamName;
    public string TeamID;
}

public class CSMatchStart : NetMsgBase
{
}

public class CSPlay : NetMsgBase
{
    public TacticCard UseTacticCard;
}

public class CSTurnReady : NetMsgBase
{
}

public class NetMsg : MessageBase
{
    /// <summary>
    /// Holds the whole serialized message body, so UNET never sees the typed fields.
    /// </summary>
    public string JsonData;

    /// <summary>
    /// ReadMessage&lt;NetMsg&gt; requires a parameterless constructor to build the message before
    /// Deserialize fills it.
    /// </summary>
    public NetMsg()
    { }

    public NetMsg(string json)
    {
        JsonData = json;
    }

    public override void Serialize(NetworkWriter writer)
    {
        // Writing and reading one string in the same order is the whole wire format, so any added
        // field must be added to both methods.
        writer.Write(JsonData);
    }

    public override void Deserialize(NetworkReader reader)
    {
        JsonData = reader.ReadString();
    }
}

/// <summary>
/// Empty base class that lets Send accept any message object.
/// </summary>
public class NetMsgBase
{

}

public class SCChat : NetMsgBase
{
    public int EmoticonIndex;
}

public class SCExitOpponent : NetMsgBase
{
    public string RewardData;
    /// <summary>
    /// Left null until ConvertData runs and then filled from RewardData.
    /// </summary>
    public GameFinishResult convertedRewardData;

    public void ConvertData()
    {
        convertedRewardData = LitJson.JsonMapper.ToObject<GameFinishResult>(RewardData);
    }
}

public class SCLoginResult : NetMsgBase
{
    public bool IsSuccess { get; set; }
}

public class SCMatchSucess : NetMsgBase
{
    public string MyTeamName;
    public int MyTeamLv;
    public int MyELO;
    public string OpponentTeamName;
    public int OpponentTeamLv;
    public int OpponentELO;
    public TeamType HomeAway;
    public List<TacticCard> MyTacticCardDeck;
    public List<TacticCard> OpponentTacticCardDeck;
}

public class SCPlayResult : NetMsgBase
{
    public TacticCard MyUseTacticCard;
    public TacticCard OpponentUseTacticCard;

    public WinLoseDraw BattleResult;
    public PitchingResultType PitchingResult;

    public int ReturnCost;

    public RunnerInfo[] Runners;

    public int Inning;
    public InningMode InningMode;
    public int StrikeCount;
    public int BallCount;
    public int OutCount;
    public int HomeScore;
    public int AwayScore;
    public bool IsOffensiveDefensiveChange; // 공수 체인지
    public bool IsInningChange; //말 바뀜
    public bool IsGameEnd; // 게임 끝
    public WinLoseDraw GameResult;

    public string RewardData;
    public GameFinishResult convertedRewardData;

    public void ConvertData()
    {
        convertedRewardData = LitJson.JsonMapper.ToObject<GameFinishResult>(RewardData);
    }
}

public class SCTurnStart : NetMsgBase
{
    public List<TacticCard> MyDrawCards;
    public int RemainCost;
}
