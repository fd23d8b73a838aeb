using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Persistent singleton that owns the one UNET client, builds a fresh transport per connect attempt
/// and turns connection failures into a popup that sends the player to the lobby.
/// </summary>
public class CNetworkManager : MonoBehaviour
{
    #region Singleton

    private static CNetworkManager _instance;
    public static CNetworkManager Instance
    {
        get
        {
            return _instance;
        }
    }

    #endregion

    private NetworkClient _netClient;

    // Use this for initialization
    void Awake()
    {
        // The first instance becomes the singleton and survives scene loads; a later duplicate
        // destroys its own GameObject and builds no client.
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _netClient = new NetworkClient();
        RegisterHandlers();

        DontDestroyOnLoad(gameObject);
    }

    public bool IsConnected()
    {
        return _netClient.isConnected;
    }

    /// <summary>
    /// Every server message type routes to a static handler in CNetworkRecvMsg; a type with no
    /// registered handler is not dispatched here.
    /// </summary>
    public void RegisterHandlers()
    {
        // 유니티 엔진 핸들러
        _netClient.RegisterHandler(MsgType.Connect, OnConnected);
        _netClient.RegisterHandler(MsgType.Disconnect, OnDisconnected);
        _netClient.RegisterHandler(MsgType.Error, OnError);

        // 게임 핸들러
        _netClient.RegisterHandler((short)NetMsgType.SC_LoginResult, CNetworkRecvMsg.OnLoginResult);
        _netClient.RegisterHandler((short)NetMsgType.SC_MatchSuccess, CNetworkRecvMsg.OnMatchSuccess);
        _netClient.RegisterHandler((short)NetMsgType.SC_TurnStart, CNetworkRecvMsg.OnTurnStart);
        _netClient.RegisterHandler((short)NetMsgType.SC_PlayResult, CNetworkRecvMsg.OnPlayResult);
        _netClient.RegisterHandler((short)NetMsgType.SC_ExitOpponent, CNetworkRecvMsg.OnExitOpponent);
        _netClient.RegisterHandler((short)NetMsgType.SC_Chat, CNetworkRecvMsg.OnChat);
    }

    public void ConnectServer(string ip, int port)
    {
        if (_netClient.connection != null)
            Debug.LogError(_netClient.connection.lastError);
        
        Debug.LogError(_netClient.isConnected);

      

        // An existing connection is dropped first so the transport can be restarted below.
        if (_netClient.isConnected)
        {
            Disconnect();
        }

        if(!_netClient.isConnected)
        {
            // Shutdown then Init resets all UNET transport state, so a reconnect starts from a
            // clean host.
            NetworkTransport.Shutdown();
            NetworkTransport.Init();

            ConnectionConfig config = new ConnectionConfig();
            config.AddChannel(QosType.ReliableSequenced);
            // The connect timeout is 5 s at transport level, and OnConnectionTimeout checks again
            // after 10 s.
            config.ConnectTimeout = 5000;
            config.DisconnectTimeout = 10000;

            // The second argument is the maximum connection count for this client's host.
            _netClient.Configure(config, 2);

            _netClient.Connect(ip, port);

            // Cancelled in OnConnected; if it fires first, the player gets the restart popup.
            Invoke("OnConnectionTimeout", 10.0f);

            Debug.LogError("Connecting to server: " + ip + ":" + port);
        }
    }

    public void Send(NetMsgType msgType, NetMsgBase msg)
    {
        Debug.Log("CNetworkManager Send : @@@" + msgType + "&&&" + msg);
        // Login messages are kept out of the JSON log because they carry the duel token and
        // session id.
        if (!(msg is CSLogin))
            Debug.Log("CNetworkManager Send Json : " + JsonConvert.SerializeObject(msg));

        // Sending while disconnected sends nothing and asks InitSceneManager to reload its scene
        // instead.
        if (_netClient.isConnected)
        {
            _netClient.Send((short)msgType, new NetMsg(JsonConvert.SerializeObject(msg)));
        }
        else
        {
            if (InitSceneManager.Instance != null)
                InitSceneManager.Instance.LoadScene();
        }
    }

    public void Disconnect()
    {
        _netClient.Disconnect();
        // The whole transport is shut down, not just this connection, so ConnectServer must Init
        // it again before reuse.
        NetworkTransport.Shutdown();
        CancelInvoke("CheckForConnectionError");
    }

    public void OnConnected(NetworkMessage netMsg)
    {
        Debug.LogError("Connected to server");

        // Replaces the one-shot connect timeout with a once-per-second health poll for the
        // connection's lifetime.
        CancelInvoke("OnConnectionTimeout");     

        InvokeRepeating("CheckForConnectionError", 0f, 1f);

        // Login is sent as soon as the socket connects, so the team info, duel token and session
        // id must already be set.
        CNetworkSendMsg.Login(GameContext.Instance.TeamInfo.teamName, PelveVio.Instance.GetDuelToken(), GameContext.Instance.TeamInfo.teamId, GameLiftManager.Instance.PlayerSessionId);
    }

    public void OnDisconnected(NetworkMessage netMsg)
    {
        Debug.LogError("Disconnected from server");
        CancelInvoke("CheckForConnectionError");
        PopupCommonAlert.Create("DISCONNECT_RESTART", new PopupCommonAlert.Callback(this.ProcessServerError), false, true);
    }

    public void OnError(NetworkMessage netMsg)
    {
        Debug.LogError("OnError");

        // Reads UNET's error payload; a non-zero code is cast to NetworkError so its name appears
        // in the popup.
        NetworkSystem.ErrorMessage errorMessage = netMsg.ReadMessage<NetworkSystem.ErrorMessage>();

        /*
         NetworkError.Ok 	0	No error occurred.
         NetworkError.WrongHost 	1	The target host is not correct.
         NetworkError.WrongConnection	2	The targe Connection ID is not an active connection.
         NetworkError.WrongChannel	3	The target channel number is not correct.
         NetworkError.NoResources	4	No more packet buffers are available.
         NetworkError.BadMessage	5	The message data was not correct.
         NetworkError.Timeout	6	The operation timed out.
         NetworkError.MessageToLong	7	The message was is too big to be sent. try breaking it up into smaller pieces.
         NetworkError.WrongOperation	8	A failure occurred during the execution of an operation.
         NetworkError.VersionMismatch	9	Version numbers on the client and server don't match.
         NetworkError.CRCMismatch	10	CRC size number on client and server don't match.
         NetworkError.DNSFailure	11	Could not resolve DNS host.
         NetworkError.UsageError	12	Operation not able to be executed by this peer.
         NetworkError.Firewall	13	A firewall is preventing operation from succeeding.
         NetworkError.NotConnected    Sending data when not connected.
                 
         */

        if (errorMessage.errorCode != 0)
        { // error가 있으면 인터넷 연결 해제
            Disconnect();
            PopupError.Create(((NetworkError)errorMessage.errorCode).ToString(), false, true);
        }
    }

    public void ProcessServerError()
    {
        LevelManager.Instance.LoadLevel(LevelManager.SCENE.LOBBY);
    }

    /// <summary>
    /// Runs once per second after connecting; a drop or transport error ends the connection and
    /// shows the restart popup.
    /// </summary>
    public void CheckForConnectionError()
    {
        if (IsConnectionError())
        {
            Debug.LogError("IsConnectionError");
            Disconnect();
            Debug.LogError("IsConnectionError Popup");
            PopupCommonAlert.Create("DISCONNECT_RESTART", new PopupCommonAlert.Callback(this.ProcessServerError), false, true);
        }
    }

    public bool IsConnectionError()
    {
        // Returns false while there is no connection object, so the poll does nothing before a
        // connection exists.
        if (_netClient != null && _netClient.connection != null)
        {
            if (!_netClient.isConnected || _netClient.connection.lastError != NetworkError.Ok)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Only acts if the client is still not connected 10 s after Connect was called.
    /// </summary>
    public void OnConnectionTimeout()
    {
        if (_netClient != null)
        {
            if (!_netClient.isConnected)
            {
                Disconnect();
                Debug.LogError("OnConnectionTimeout");
                PopupCommonAlert.Create("DISCONNECT_RESTART", new PopupCommonAlert.Callback(this.ProcessServerError), false, true);
            }
        }
    }
}
