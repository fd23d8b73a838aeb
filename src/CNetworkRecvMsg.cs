/*
 * Holds the static server-message handlers that CNetworkManager registers on its client. Each
 * handler reads the NetMsg wrapper, deserializes its JSON string into the matching SC type and
 * passes the result to whichever scene singleton exists. A successful login leads straight to a
 * match request, while a failed one disconnects and returns to the lobby. When the needed manager
 * is null, the message is dropped after parsing.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public class CNetworkRecvMsg : MonoBehaviour
{
    public static void OnLoginResult(NetworkMessage netMsg)
    {
        // The payload arrives as a JSON string inside NetMsg, so two steps are needed: a UNET
        // read, then a Newtonsoft parse.
        SCLoginResult msg = JsonConvert.DeserializeObject<SCLoginResult>(netMsg.ReadMessage<NetMsg>().JsonData);

        Debug.LogError("OnLoginResult : " + msg.IsSuccess);

        if (!(msg.IsSuccess))
        {
            PopupError.Create("Network Connection Error", false, true);
            CNetworkManager.Instance.Disconnect();
            LevelManager.Instance.LoadLevel(LevelManager.SCENE.LOBBY);
            return;
        }

        // After a successful login the client asks for a match at once, and the server answers
        // with SC_MatchSuccess.
        CNetworkSendMsg.MatchStart();
    }

    public static void OnMatchSuccess(NetworkMessage netMsg)
    {
        Debug.LogError("OnMatchSuccess");

        // The match data is stored in GlobalData even when no lobby is present to be notified.
        GlobalData.Instance.MatchSuccess = JsonConvert.DeserializeObject<SCMatchSucess>(netMsg.ReadMessage<NetMsg>().JsonData);

        if (UILobby.Instance != null)
        {
            UILobby.Instance.OnGameStart();
        }
    }

    public static void OnTurnStart(NetworkMessage netMsg)
    {
        Debug.LogError("OnTurnStart");

        SCTurnStart msg = JsonConvert.DeserializeObject<SCTurnStart>(netMsg.ReadMessage<NetMsg>().JsonData);

        if (GamePlayManager.Instance != null)
        {
            GamePlayManager.Instance.OnTurnReady(msg);
        }
    }

    public static void OnPlayResult(NetworkMessage netMsg)
    {
        Debug.LogError("OnPlayResult");

        SCPlayResult msg = JsonConvert.DeserializeObject<SCPlayResult>(netMsg.ReadMessage<NetMsg>().JsonData);
        Debug.LogError("GameEnd: " + msg.IsGameEnd);
        // RewardData is a nested JSON string, and convertedRewardData stays unset until this parse
        // runs.
        msg.ConvertData();
        Debug.LogError("RewardData: " + msg.RewardData);

        if (GamePlayManager.Instance != null)
        {
            GamePlayManager.Instance.OnPlayResult(msg);
        }
    }

    public static void OnExitOpponent(NetworkMessage netMsg)
    {
        Debug.LogError("OnExitOpponent");

        SCExitOpponent msg = JsonConvert.DeserializeObject<SCExitOpponent>(netMsg.ReadMessage<NetMsg>().JsonData);

        msg.ConvertData();
        
        // During play, an opponent leaving shows the game-over popup with the parsed rewards. In
        // the lobby the client shows an alert and disconnects instead. With neither manager
        // present, nothing follows the parse.
        if (GamePlayManager.Instance != null)
        {
            PopupGameOver.Create(msg.convertedRewardData, true, false, true);
        }
        else if (UILobby.Instance != null)
        {
            PopupCommonAlert.Create("DISCONNECT_RESTART", null, false, true);
            CNetworkManager.Instance.Disconnect();
        }
    }

    public static void OnChat(NetworkMessage netMsg)
    {
        Debug.LogError("OnChat");

        SCChat msg = JsonConvert.DeserializeObject<SCChat>(netMsg.ReadMessage<NetMsg>().JsonData);

        if (GamePlayManager.Instance != null)
        {
            GamePlayManager.Instance.OnChat(msg);
        }
    }
}
