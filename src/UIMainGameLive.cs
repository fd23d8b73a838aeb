/*
 * Live-match variant of the game overlay. After the base Init it checks the tutorial progress
 * stored per team in player prefs, may open a tutorial popup, and on every path sends turn-ready
 * to GamePlayManager. Its OnFinishResultFinal sends turn-ready before any field reset and also
 * closes the home emoticons on a change of side. Its Start calls Init immediately, without the
 * base class's half-second wait.
 */
using UnityEngine;

public class UIMainGameLive : UIMainGame
{
    #region Private, Protected Members

   

    #endregion

    #region Public Members

    public override void Init()
    {
        // The base Init hides the UI and starts the fade. SetTutorial then decides whether a
        // tutorial popup opens before the first turn is requested.
        base.Init();
        SetTutorial();
              
    }

    public void OnFinishTutorial02()
    {
        // Progress is stored under a key made from a fixed prefix and the team id, so each team on
        // this device keeps its own tutorial step.
        PlayerPrefManager.Instance.SetIntForKey("tutorial_progressed_" + GameContext.Instance.TeamInfo.teamId.ToString(), 2);
    }

    public void OnFinishTutorial04()
    {
        PlayerPrefManager.Instance.SetIntForKey("tutorial_progressed_" + GameContext.Instance.TeamInfo.teamId.ToString(), 4);
    }

    public void SetTutorial()
    {
        Inventory inventory = GameContext.Instance.Inventory;

        // A player without the tutorial-finish ticket asset skips the tutorials entirely and goes
        // straight to the first turn.
        InventoryAsset objectInv = inventory.GetOwnAsset(GameConstant.tutorialFinishTicket);

        if (objectInv == null)
        {
            GamePlayManager.Instance.SendTurnReady();

            return;
        }
        // A stored step of 5 or more means no tutorial popup is left to show.
        if( PlayerPrefManager.Instance.GetIntForKey("tutorial_progressed_" + GameContext.Instance.TeamInfo.teamId.ToString()) >= 5 )
        {
            GamePlayManager.Instance.SendTurnReady();

            return;
        }

        // The stored integer is cast straight to TUTORIAL_TYPE, so it relies on the enum's numeric
        // values. Only TUTORIAL_02 and TUTORIAL_04 open a popup; every other step only requests
        // the turn.
        PopupTutorial.TUTORIAL_TYPE index = (PopupTutorial.TUTORIAL_TYPE)PlayerPrefManager.Instance.GetIntForKey("tutorial_progressed_" + GameContext.Instance.TeamInfo.teamId.ToString());

        switch(index)
        { 
            case PopupTutorial.TUTORIAL_TYPE.TUTORIAL_02:
                // The popup opens and the turn is requested at once. The callback that records
                // progress fires later, when the popup finishes, not before the turn starts.
                PopupTutorial.Create(PopupTutorial.TUTORIAL_TYPE.TUTORIAL_02, new PopupTutorial.Callback(OnFinishTutorial02), false, false);
                GamePlayManager.Instance.SendTurnReady();
                break;
            case PopupTutorial.TUTORIAL_TYPE.TUTORIAL_04:
                PopupTutorial.Create(PopupTutorial.TUTORIAL_TYPE.TUTORIAL_04, new PopupTutorial.Callback(OnFinishTutorial04), false, false);
                GamePlayManager.Instance.SendTurnReady();
                break;
            default :
                GamePlayManager.Instance.SendTurnReady();
                break;

        }
    }

    public override void OnTurnReady()
    {
        base.OnTurnReady();
    }

    public override void PlayBall() //투구 연출
    {
        base.PlayBall();
    }

    public override void OnFinishResultFinal()
    {
        HideUI();
        if (GamePlayManager.Instance.PlayResultMsg.IsGameEnd)
        {
            PopupGameOver.Create(GamePlayManager.Instance.PlayResultMsg.convertedRewardData, false, false);
        }
        else
        {
            // Unlike the base class, the next turn is requested whether or not the side changes,
            // and before the field is reset.
            GamePlayManager.Instance.SendTurnReady();
            if (GamePlayManager.Instance.PlayResultMsg.IsOffensiveDefensiveChange || GamePlayManager.Instance.PlayResultMsg.IsInningChange)
            {
                CoreResourceManager.Instance.SetGround();
                CoreResourceManager.Instance.SetPlayers();
                _deckBoardHome.HideTacticCards();
                _deckBoardAway.HideTacticCards();
                for (int i = 0; i < GamePlayManager.Instance.ListRunnerInfo.Count; i++)
                {
                    GamePlayManager.Instance.ListRunnerInfo[i].CurrentBase = BaseType.NONE;
                    GamePlayManager.Instance.ListRunnerInfo[i].DestinationBase = BaseType.NONE;

                    CoreResourceManager.Instance.ListRunner[i].SetInfo(GamePlayManager.Instance.ListRunnerInfo[i]);
                }

                // Emoticons on the home board are closed as part of the switch between halves.
                _deckBoardHome.CloseEmoticon();
                PlayFade();

                SetScoreboard();
            }
        }
    }

	#endregion 

    #region Private, Protected Members

    void Awake()
    {
    }

    /// <summary>
    /// Init runs right away, without the base class's half-second wait.
    /// </summary>
    private void Start()
    {
        Init();
    }

    void Update()
    {
        
    }

    #endregion
}
