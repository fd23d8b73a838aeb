/*
 * Builds each client-to-server message object and passes it to CNetworkManager.Send together with
 * its type code. Send turns the object into JSON when a connection exists and otherwise reloads
 * the init scene, so none of these calls queue a message.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

public class CNetworkSendMsg
{
    public static void Login(string teamName, string playerId, int teamId, string playerSessionId)
    {
        CSLogin msg = new CSLogin();
        msg.TeamName = teamName;
        // OnConnected passes the duel token here, and it is sent as PlayerID.
        msg.PlayerID = playerId;
        // CSLogin stores the team id as a string, so for example 7 is sent as "7".
        msg.TeamID = teamId.ToString();
        msg.PlayerSessionID = playerSessionId;

        CNetworkManager.Instance.Send(NetMsgType.CS_Login, msg);
    }

    public static void MatchStart()
    {
        CSMatchStart msg = new CSMatchStart();

        CNetworkManager.Instance.Send(NetMsgType.CS_MatchStart, msg);
    }

    public static void TurnReady()
    {
        CSTurnReady msg = new CSTurnReady();

        CNetworkManager.Instance.Send(NetMsgType.CS_TurnReady, msg);
    }

    public static void Play(TacticCard tacticCard)
    {
        CSPlay msg = new CSPlay();
        msg.UseTacticCard = tacticCard;

        CNetworkManager.Instance.Send(NetMsgType.CS_Play, msg);
    }

    public static void Chat(int emoticonIndex)
    {
        Debug.LogError("Chat");

        CSChat msg = new CSChat();
        msg.EmoticonIndex = emoticonIndex;

        CNetworkManager.Instance.Send(NetMsgType.CS_Chat, msg);
    }
}
