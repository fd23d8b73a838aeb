/*
 * Reacts to the app leaving and returning to the foreground and to quitting, and keeps itself
 * alive across scene loads. On resume it recovers from a dropped connection and refreshes Firebase
 * auth; on pause and on quit it stops matchmaking.
 */
using UnityEngine;


public class AppPauseManager : MonoBehaviour
{

    private void OnApplicationPause(bool pauseStatus)
    {
        // Resume path; the else branch runs when the app goes to the background.
        if (pauseStatus == false)
        {
            if (CNetworkManager.Instance.IsConnectionError() == true)
            {
                Debug.Log("OnApplicationPause IsConnectionError()");
                CNetworkManager.Instance.Disconnect();
                PopupCommonAlert.Create("DISCONNECT_RESTART", CNetworkManager.Instance.ProcessServerError, false, true);
            }

            if (FirebaseManager.Instance != null)
            {
                FirebaseManager.Instance.AuthRefresh();
            }
        }
        else
        {
            NotificationManager.Instance.SetRewardNotifications();
            GameLiftManager.Instance.StopMatchmaking();
        }
    }

    private void OnApplicationQuit()
    {
        CNetworkManager.Instance.Disconnect();
        GameLiftManager.Instance.StopMatchmaking();
    }

    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
