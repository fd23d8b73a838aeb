/*
 * Fills one replay list entry from a ReplayInfo and starts playback when it is clicked. SetInfo
 * stores the info, writes both team names and levels and the time since the replay was created,
 * then calls GenerateTacticCard, which reads the stored info, so SetInfo must run before it.
 * OnClickReplay picks a random stadium and requests replay data for the stored gameReplayId.
 * ProcessReplay receives the response, converts it and stores it in GlobalData before the lobby is
 * notified.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LitJson;

public class ReplaySlot : MonoBehaviour {

	[SerializeField] UILabel _lbTeamName01;
	[SerializeField] UILabel _lbTeamName02;

	[SerializeField] UILabel _lbLv01;
	[SerializeField] protected AceSpriteChanger _sprChangerLv01;
    [SerializeField] UILabel _lbLv02;
    [SerializeField] protected AceSpriteChanger _sprChangerLv02;

    [SerializeField] AceTimer _pastTimer;

	ReplayInfo			_replayInfo;

	[SerializeField] List<ReplaySlotCard> _listReplaySlotCardTeam01 = new List<ReplaySlotCard>();
    [SerializeField] List<ReplaySlotCard> _listReplaySlotCardTeam02 = new List<ReplaySlotCard>();

    public void SetInfo(ReplayInfo replayInfo) {
		_replayInfo = replayInfo;

		_lbTeamName01.text = _replayInfo.homeTeamName;
		_lbTeamName02.text = _replayInfo.awayTeamName;

		int lv = _replayInfo.convertedDeckData.HomeTeamLv;
		_lbLv01.text = lv.ToString();
        // The level is zero-padded to three digits to name the sprite; e.g. level 7 selects "007".
        _sprChangerLv01.SetSprite (string.Format ("{0:000}", lv));

		lv = _replayInfo.convertedDeckData.AwayTeamLv;
		_lbLv02.text = lv.ToString();
        _sprChangerLv02.SetSprite (string.Format ("{0:000}", lv));

		// The time difference is divided by 1000 before it goes to the timer; e.g. a difference of
		// 90000 gives 90.
		long pastTime = (GameContext.Instance.ServerTime - replayInfo.crtDate) / 1000;
		_pastTimer.SetTimer(pastTime, null, false);

		GenerateTacticCard ();
	}

	public void GenerateTacticCard() {
		int cnt = 0;
		foreach( TacticCard tacticCard in _replayInfo.convertedDeckData.HomeTacticCardDeck ) {
            // Cards with these two names get no slot. cnt advances only for cards that are shown,
            // so the remaining cards fill slots from index 0 without gaps.
            if (tacticCard.Name == "CARD_FASTBALL" || tacticCard.Name == "CARD_WAITING") {
                continue;
            }
            _listReplaySlotCardTeam01[cnt].SetInfo( tacticCard );
			cnt++;
		}
        cnt = 0;
        foreach (TacticCard tacticCard in _replayInfo.convertedDeckData.AwayTacticCardDeck) {
            if (tacticCard.Name == "CARD_FASTBALL" || tacticCard.Name == "CARD_WAITING") {
                continue;
            }
            _listReplaySlotCardTeam02[cnt].SetInfo(tacticCard);
			cnt++;
		}
    }

	public void OnClickReplay() {
		if( ToastManager.Instance != null ) {
			ToastManager.Instance.TraceEvent( ToastEventType.REPLAY_PLAY );
		}
        
        // Random.Range with int arguments excludes the upper bound, so this picks one of the
        // stadiums.
        GlobalData.Instance.Stadium = (Ground.Stadium)Random.Range(0, (int)Ground.Stadium.Stadium_Num);

        StartCoroutine( PelveVioCMD.Instance.GetReplayData( _replayInfo.gameReplayId, ProcessReplay, true ) );
	}

	/// <summary>
	/// The lobby is told of success only when the response has a "replay" node.
	/// </summary>
	public void ProcessReplay(JsonData data) {
		IDictionary dic = data;
		JsonData replayData = AceUtil.Instance.GetNodeJsonData(data, dic, "replay");
		if( replayData != null ) {
			ReplayTotalData replayTotalData = JsonMapper.ToObject<ReplayTotalData> ( replayData.ToJson () );
			replayTotalData.ConvertData ();
			GlobalData.Instance.ReplayTotalData = replayTotalData;

			if( UILobby.Instance != null ) {
				UILobby.Instance.OnReplaySuccess();
			}
		}
	}
}
