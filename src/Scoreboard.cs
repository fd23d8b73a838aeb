/*
 * Draws the in-game scoreboard from GamePlayManager's current PlayResultMsg. SetScoreBoard redraws
 * everything: the count dots, both scores, the inning number and the top or bottom marker.
 * AddScore raises the shown score of one side by one per call and stops at the score in
 * PlayResultMsg, so repeated calls count the label up to its target. AddScore parses the label
 * text, so SetScoreBoard must have written a number into it first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scoreboard : MonoBehaviour {

	[SerializeField] UILabel _lbScoreMine;
	[SerializeField] UILabel _lbScoreOther;
	[SerializeField] UISprite _sprInningUp;
	[SerializeField] UISprite _sprInningDown;
	[SerializeField] UILabel _lbInning;

    [SerializeField] List<GameObject> _listGoDotBall = new List<GameObject>();
    [SerializeField] List<GameObject> _listGoDotStrike = new List<GameObject>();
    [SerializeField] List<GameObject> _listGoDotOut = new List<GameObject>();

	public void SetScoreBoard() {
        // All dots are cleared before the counts are lit, so a lower count than last time leaves
        // no stale dots.
        foreach (GameObject go in _listGoDotBall) {
            go.SetActive(false);
        }
        foreach (GameObject go in _listGoDotStrike) {
            go.SetActive(false);
        }
        foreach (GameObject go in _listGoDotOut) {
            go.SetActive(false);
        }

        // Dots light from index 0 upward; e.g. a ball count of 2 turns on the first two ball dots.
        for (int i = 0; i < GamePlayManager.Instance.PlayResultMsg.BallCount; i++) {
            _listGoDotBall[i].SetActive(true);
        }
        for (int i = 0; i < GamePlayManager.Instance.PlayResultMsg.StrikeCount; i++) {
            _listGoDotStrike[i].SetActive(true);
        }
        for (int i = 0; i < GamePlayManager.Instance.PlayResultMsg.OutCount; i++) {
            _listGoDotOut[i].SetActive(true);
        }

        // In a live match, a HomeAway of HOME means the player is home, so "mine" shows the home
        // score. In a replay, "mine" is always the home team.
        if (GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.MATCH) {
			_lbScoreMine.text = GlobalData.Instance.MatchSuccess.HomeAway == TeamType.HOME ? ( GamePlayManager.Instance.PlayResultMsg.HomeScore + string.Empty ) : ( GamePlayManager.Instance.PlayResultMsg.AwayScore + string.Empty );
			_lbScoreOther.text = GlobalData.Instance.MatchSuccess.HomeAway == TeamType.HOME ? ( GamePlayManager.Instance.PlayResultMsg.AwayScore + string.Empty ) : ( GamePlayManager.Instance.PlayResultMsg.HomeScore + string.Empty );
		} else if( GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.REPLAY ) {
			_lbScoreMine.text = GamePlayManager.Instance.PlayResultMsg.HomeScore + string.Empty;
			_lbScoreOther.text = GamePlayManager.Instance.PlayResultMsg.AwayScore + string.Empty;
		}
		// Each marker is shown only when InningMode equals TOP or BOTTOM respectively; any other
		// mode hides both.
		_lbInning.text = GamePlayManager.Instance.PlayResultMsg.Inning + string.Empty;

		_sprInningUp.gameObject.SetActive (GamePlayManager.Instance.PlayResultMsg.InningMode == InningMode.TOP);
		_sprInningDown.gameObject.SetActive (GamePlayManager.Instance.PlayResultMsg.InningMode == InningMode.BOTTOM);
	}

	/// <summary>
	/// Each call adds at most one run. Example in a replay with IsOffense() true: the mine label
	/// reads 3 and HomeScore is 5, so the first call gives 4, the second gives 5, and a third
	/// returns without change.
	/// </summary>
	public void AddScore() {
		int targetScore = 0;
		// In a live match the target score is set from the player's side, and for the other side
		// below; in a replay it is set per side below.
		if( GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.MATCH ) {
			targetScore = GlobalData.Instance.MatchSuccess.HomeAway == TeamType.HOME ? GamePlayManager.Instance.PlayResultMsg.HomeScore : GamePlayManager.Instance.PlayResultMsg.AwayScore;
		}
		// The mine label is used when IsOffense() is true and the other label otherwise; each
		// label's target is the score SetScoreBoard put on that label.
		if( GamePlayManager.Instance.IsOffense() ) {
			int score = int.Parse( _lbScoreMine.text );
			if( GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.REPLAY ) {
				targetScore = GamePlayManager.Instance.PlayResultMsg.HomeScore;
			}

			// A label already at or above its target is left unchanged, so extra calls do nothing.
			if( targetScore <= score ) {
				return;
			}
			score++;
			_lbScoreMine.text = score + string.Empty;
		} else {
			int score = int.Parse( _lbScoreOther.text );
			if( GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.REPLAY ) {
				targetScore = GamePlayManager.Instance.PlayResultMsg.AwayScore;
			}
			else if( GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.MATCH ) {
				targetScore = GlobalData.Instance.MatchSuccess.HomeAway == TeamType.HOME ? GamePlayManager.Instance.PlayResultMsg.AwayScore : GamePlayManager.Instance.PlayResultMsg.HomeScore;
			}

			if( targetScore <= score ) {
				return;
			}
			score++;
			_lbScoreOther.text = score + string.Empty;
		}
	}
}
