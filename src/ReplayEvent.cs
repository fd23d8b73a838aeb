/*
 * Represents one recorded message of a replay. DeserializeMsg parses the stored JSON into the
 * Replay subclass chosen by MsgType and calls GamePlayManager's matching replay handler, passing
 * HomeAway to the handlers that take it. For the opponent-exit type, it rebuilds a network message
 * so the live handler runs unchanged. Any other MsgType does nothing.
 */
using Newtonsoft.Json;
using UnityEngine.Networking;

public class ReplayEvent
{
    public bool IsServer;

    public TeamType HomeAway;

    public NetMsgType MsgType;

    public string ReplayMsg;

    public long Time;

    public void DeserializeMsg()
    {
        // Each case that calls GamePlayManager.Instance throws if no gameplay manager exists when
        // the event is replayed.
        switch (MsgType)
        {
            case NetMsgType.CS_TurnReady:
                ReplayCSTurnReady turnReadyMsg = JsonConvert.DeserializeObject<ReplayCSTurnReady>(ReplayMsg);//CSTurnReady
                GamePlayManager.Instance.OnSendTurnReadyReplay(turnReadyMsg);
                break;
            case NetMsgType.CS_Play:
                ReplayCSPlay csplayMsg = JsonConvert.DeserializeObject<ReplayCSPlay>(ReplayMsg); //CSPlay
                GamePlayManager.Instance.OnSendPlayReplay(csplayMsg, HomeAway);
                break;
            case NetMsgType.CS_Chat:
                ReplayCSChat csChatMsg = JsonConvert.DeserializeObject<ReplayCSChat>(ReplayMsg); //CSChat
                GamePlayManager.Instance.OnSendChatReplay(csChatMsg);
                break;
            case NetMsgType.SC_TurnStart:
                ReplaySCTurnStart turnStartMsg = JsonConvert.DeserializeObject<ReplaySCTurnStart>(ReplayMsg);//SCTurnStart
                GamePlayManager.Instance.OnTurnReadyReplay(turnStartMsg, HomeAway);
                break;
            case NetMsgType.SC_PlayResult:
                ReplaySCPlayResult playResultMsg = JsonConvert.DeserializeObject<ReplaySCPlayResult>(ReplayMsg);//SCPlayResult
                GamePlayManager.Instance.OnPlayResultReplay(playResultMsg, HomeAway);
                break;
            case NetMsgType.SC_Chat:
                ReplaySCChat chatMsg = JsonConvert.DeserializeObject<ReplaySCChat>(ReplayMsg); //SCChat
                GamePlayManager.Instance.OnChatReplay(chatMsg, HomeAway);
                break;
            case NetMsgType.SC_ExitOpponent:
                ReplaySCExitOpponent exitMsg = JsonConvert.DeserializeObject<ReplaySCExitOpponent>(ReplayMsg);//SCExitOpponent
                // The exit event is replayed through the live handler, with the recorded message.
                NetworkWriter writer = new NetworkWriter();
                // The recorded JSON is written out exactly as NetMsg sends it. A reader over those
                // bytes then lets OnExitOpponent's ReadMessage<NetMsg> recover ReplayMsg just as
                // if it had arrived from the server.
                new NetMsg(ReplayMsg).Serialize(writer);
                NetworkMessage nm = new NetworkMessage();
                nm.reader = new NetworkReader(writer.ToArray());
                CNetworkRecvMsg.OnExitOpponent(nm);
                break;
        }
    }
}
