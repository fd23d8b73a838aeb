/*
 * End-of-game popup for matches and replays. SetInfo stores the finish result and the
 * opponent-exit flag. It fills the team names and scores, the duel-point change, the result banner
 * and the reward area from GamePlayManager's play type and result message. It then plays the
 * result clip and disconnects the network manager. OK runs Sync, which waits for the inventory
 * request and then the team info request before loading the lobby. A null finish result hides the
 * duel-point and reward areas.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupGameOver : UIFullScreenPopup
{
    [SerializeField]
    private Animation _animation;

    [SerializeField]
    private UILabel _lbTeamMine;
    [SerializeField]
    private UILabel _lbScoreMine;
    [SerializeField]
    private UILabel _lbTeamOther;
    [SerializeField]
    private UILabel _lbScoreOther;

    [SerializeField]
    private AceSwitch _switchElo;
    [SerializeField]
    private UILabel _lbEloUp;
    [SerializeField]
    private UILabel _lbEloDown;

    [SerializeField]
    private AceSwitch _switchResult;

    [SerializeField]
    private AceSwitch _switchReward;

    [SerializeField]
    private AceSpriteChanger _sprChangerElo;
    [SerializeField]
    private UILabel _lbRewardAp;

    /// <summary>
    /// When set, a match shows the blue result case even if the result message is not a win.
    /// </summary>
    private bool _isOpponentExit;

    private GameFinishResult _gameFinishResult;

    /// <summary>
    /// Index 0 is a match win, 1 is a match draw or loss, and 2 is a replay.
    /// </summary>
    private string[] _animNames = { "PopupGameOver_final_v2", "PopupGameOver_final_lose", "PopupGameOver_final_replay" };

    public static void Create(GameFinishResult gameFinishResult = null, bool isOpponentExit = false, bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupGameOver_v2", isAccumulate, hasDimmedLayer, (goPopup) =>
        {
            PopupGameOver popup = goPopup.GetComponent<PopupGameOver>();

            popup.SetInfo(gameFinishResult, isOpponentExit);
        });
    }

    public void SetInfo(GameFinishResult gameFinishResult, bool isOpponentExit)
    {
        _gameFinishResult = gameFinishResult;
        _isOpponentExit = isOpponentExit;

        SetTeamInfo();
        SetEloInfo();
        SetResultInfo();
        SetRewardInfo();

        // Draw and loss share clip 1. A play type other than MATCH or REPLAY plays no clip.
        if (GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.MATCH)
        {
            if (GamePlayManager.Instance.PlayResultMsg.GameResult == WinLoseDraw.WIN)
            {
                _animation.Play(_animNames[0]);
            }
            else if (GamePlayManager.Instance.PlayResultMsg.GameResult == WinLoseDraw.DRAW)
            {
                _animation.Play(_animNames[1]);
            }
            else
            {
                _animation.Play(_animNames[1]);
            }
        }
        else if (GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.REPLAY)
        {
            _animation.Play(_animNames[2]);
        }

        // Disconnect comes only after every section has been filled from the game data.
        CNetworkManager.Instance.Disconnect();
    }

    public void SetTeamInfo()
    {
        // 경기의 경우
        if (GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.MATCH)
        {
            _lbTeamMine.text = GlobalData.Instance.MatchSuccess.MyTeamName;
            _lbTeamOther.text = GlobalData.Instance.MatchSuccess.OpponentTeamName;
            // HomeAway decides which score is ours. When not HOME, with home 2 and away 3, our
            // label shows 3 and theirs shows 2.
            _lbScoreMine.text = GlobalData.Instance.MatchSuccess.HomeAway == TeamType.HOME ? GamePlayManager.Instance.PlayResultMsg.HomeScore + string.Empty : GamePlayManager.Instance.PlayResultMsg.AwayScore + string.Empty;
            _lbScoreOther.text = GlobalData.Instance.MatchSuccess.HomeAway == TeamType.HOME ? GamePlayManager.Instance.PlayResultMsg.AwayScore + string.Empty : GamePlayManager.Instance.PlayResultMsg.HomeScore + string.Empty;
        }
        // 리플레이의 경우
        else if (GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.REPLAY)
        {
            // Replays always show the home team as ours, without checking sides.
            _lbTeamMine.text = GlobalData.Instance.ReplayTotalData.homeTeamName;
            _lbTeamOther.text = GlobalData.Instance.ReplayTotalData.awayTeamName;
            _lbScoreMine.text = GamePlayManager.Instance.PlayResultMsg.HomeScore + string.Empty;
            _lbScoreOther.text = GamePlayManager.Instance.PlayResultMsg.AwayScore + string.Empty;

            // SetInfo plays this same replay clip again after all sections are set.
            _animation.Play(_animNames[2]);
        }
    }

    public void SetEloInfo()
    {
        if (GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.MATCH && _gameFinishResult != null)
        {
            // For example, previous 1200 and current 1185 give -15, the eloDown case and the label
            // "-15". An unchanged 1200 gives 0, which counts as eloUp and shows "+0".
            int changedEloPt = _gameFinishResult.currDuelPoint - _gameFinishResult.prevDuelPoint;

            if (changedEloPt >= 0)
            {
                _switchElo.SetCase("eloUp");
                _lbEloUp.text = "+" + changedEloPt;
            }
            else
            {
                _switchElo.SetCase("eloDown");

                _lbEloDown.text = string.Empty + changedEloPt;
            }

            // The sprite name is the tier index padded to two digits, so index 3 becomes "03".
            _sprChangerElo.SetSprite(string.Format("{0:00}", AceUtil.Instance.GetEloSpriteIndex(_gameFinishResult.currDuelPoint)));
        }
        else
        {
            // Outside a match, or without a finish result, both duel-point widgets are hidden.
            _switchElo.gameObject.SetActive(false);
            _sprChangerElo.gameObject.SetActive(false);
        }
    }

    public void SetResultInfo()
    {
        // 경기의 경우
        if (GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.MATCH)
        {
            // An opponent exit forces blue whatever the result message says.
            if (GamePlayManager.Instance.PlayResultMsg.GameResult == WinLoseDraw.WIN || _isOpponentExit)
            {
                _switchResult.SetCase("blue");
            }
            else if (GamePlayManager.Instance.PlayResultMsg.GameResult == WinLoseDraw.DRAW)
            {
                _switchResult.SetCase("draw");
            }
            else
            {
                _switchResult.SetCase("red");
            }
        }
        // 리플레이의 경우
        else if (GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.REPLAY)
        {
            // Replays are judged from the home side by score, so a 3-1 home lead shows blue.
            if (GamePlayManager.Instance.PlayResultMsg.HomeScore > GamePlayManager.Instance.PlayResultMsg.AwayScore)
            {
                _switchResult.SetCase("blue");
            }
            else if (GamePlayManager.Instance.PlayResultMsg.HomeScore == GamePlayManager.Instance.PlayResultMsg.AwayScore)
            {
                _switchResult.SetCase("draw");
            }
            else
            {
                _switchResult.SetCase("red");
            }
        }
    }

    public void SetRewardInfo()
    {
        if (GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.MATCH && _gameFinishResult != null)
        {
            // 이기면
            if (GamePlayManager.Instance.PlayResultMsg.GameResult == WinLoseDraw.WIN)
            {
                // A positive AP reward count selects "ALL" and shows "+count". Zero or less
                // selects "Pack".
                if(_gameFinishResult.GetAPRewardCnt() > 0)
                {
                    _switchReward.SetCase("ALL");
                    _lbRewardAp.text = "+" + _gameFinishResult.GetAPRewardCnt();
                }
                else
                {
                    _switchReward.SetCase("Pack");
                }
            }
            // 지거나 비기면
            else
            {
                // A draw or loss passes an empty case id to the reward switch.
                _switchReward.SetCase(string.Empty);
            }
        }
        else
        {
            _switchReward.gameObject.SetActive(false);
        }
    }

    public void OnClickOk()
    {
        // 리플레이 종료 토스트 로그 전송
        if (GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.REPLAY && ToastManager.Instance != null)
        {
            ToastManager.Instance.TraceEvent(ToastEventType.REPLAY_CLOSE);
        }

        // Inventory and team info are refreshed before the lobby loads.
        StartCoroutine(Sync());
    }

    public IEnumerator Sync()
    {
        // Each yield waits for its request coroutine to finish, so team info is requested only
        // after the inventory one completes.
        yield return StartCoroutine(PelveVioCMD.Instance.GetInventory(ProcessInventory, true));
        yield return StartCoroutine(PelveVioCMD.Instance.GetTeamInfo(ProcessTeamInfo, true));

        LevelManager.Instance.LoadLevel(LevelManager.SCENE.LOBBY);
    }

    public void ProcessInventory(JsonData data)
    {
        GameContext.Instance.SetApiInventory(data);
    }

    public void ProcessTeamInfo(JsonData data)
    {
        // When no team node is found, the stored team info is left unchanged.
        IDictionary map = data;
        JsonData team = AceUtil.Instance.GetNodeJsonData(data, map, "team");

        if (team != null)
        {
            GameContext.Instance.SetTeamInfo(team);
        }
    }

    // Use this for initialization
    private void Start()
    {
        // Background music stops and the finish sound plays when the popup starts.
        BGMPlayer.Instance.StopBGM();
        SoundPlayer.Instance.Play(SoundPlayer.SOUND.GAME_FINISH);
    }
}
