/*
 * Chat button for one emote: on click it sends the emote's enum index over the network and shows
 * the same emote on the local player's side of the game screen.
 */
using UnityEngine;

public class EmoticonBtnSlot : MonoBehaviour
{
    public enum EmoType
    {
        EMO_01,
        EMO_02,
        EMO_03,
        EMO_04,
        EMO_05,
        EMO_06,
        EMO_07,
        EMO_08
    };

    [SerializeField] private EmoType _emoType;

    public void OnClickSlot()
    {
        // The enum order is the sent value, so EMO_01 sends 0 and EMO_08 sends 7.
        CNetworkSendMsg.Chat((int)_emoType);

        GamePlayManager.Instance.UIMainGame.ShowEmoticonHome((int)_emoType);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
