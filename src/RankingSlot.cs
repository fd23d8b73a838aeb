/*
 * Shows one leaderboard entry and opens that team's profile on click. The first click requests the
 * team's details through a server command. The success callback caches them in _otherTeamInfo and
 * shows the profile, and later clicks reuse the cache without another request. The NOT_EXIST_TEAM
 * error is shown as an alert; other error codes return false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RankingSlot : MonoBehaviour
{
    [SerializeField]
    private AceSpriteChanger _sprChangerRankBG;
    [SerializeField]
    private UILabel _lbRank;
    [SerializeField]
    private AceSpriteChanger _sprChangerTeamLevel;
    [SerializeField]
    private UILabel _lbTeamLevel;
    [SerializeField]
    private UILabel _lbTeamName;
    [SerializeField]
    private AceSpriteChanger _sprChangerElo;
    [SerializeField]
    private UILabel _lbElo;

    private RankInfo _rankInfo;
    private OtherTeamInfo _otherTeamInfo;

    public void SetInfo(RankInfo rankInfo)
    {
        _rankInfo = rankInfo;

        // Ranks 3 and below use a sprite named by the rank number, which also covers 0 or negative
        // ranks. Higher ranks use Normal.
        if (_rankInfo.rank <= 3)
        {
            _sprChangerRankBG.SetSprite(_rankInfo.rank.ToString());
        }
        else
        {
            _sprChangerRankBG.SetSprite("Normal");
        }

        _lbRank.text = _rankInfo.rank.ToString();
        // The level sprite name is zero-padded to three digits (level 7 gives 007), and the Elo
        // sprite index to two.
        _sprChangerTeamLevel.SetSprite(string.Format("{0:000}", _rankInfo.lv));
        _lbTeamName.text = _rankInfo.teamName;
        _sprChangerElo.SetSprite(string.Format("{0:00}", AceUtil.Instance.GetEloSpriteIndex(_rankInfo.duelPoint)));
        _lbElo.text = _rankInfo.duelPoint.ToString();
        _lbTeamLevel.text = _rankInfo.lv.ToString();
    }

    public void OnClickSlot()
    {
        ShowPopupProfile();
    }

    public void ShowPopupProfile()
    {
        if (_otherTeamInfo != null)
        {
            PopupProfile.Create(_otherTeamInfo, true, true);
        }
        else
        {
            StartCoroutine(GetOtherTeamInfo());
        }
    }

    public IEnumerator GetOtherTeamInfo()
    {
        yield return StartCoroutine(PelveVioCMD.Instance.GetOtherTeamInfo(_rankInfo.teamId, new PelveVioCMD.SuccessCallback(ProcessOtherTeamInfo), new PelveVioCMD.ErrorCallback(ProcessError)));
    }

    /// <summary>
    /// When teamDetail is missing, _otherTeamInfo stays null and no profile is shown.
    /// </summary>
    public void ProcessOtherTeamInfo(LitJson.JsonData data)
    {
        var teamDetail = AceUtil.Instance.GetNodeJsonData(data, data, "teamDetail");
        if (teamDetail != null)
        {
            _otherTeamInfo = LitJson.JsonMapper.ToObject<OtherTeamInfo>(teamDetail.ToJson());
            // With the cache now set, this second call opens the profile instead of fetching
            // again.
            ShowPopupProfile();
        }
    }

    /// <summary>
    /// Returning true marks the error as handled here.
    /// </summary>
    public bool ProcessError(string errorCode, LitJson.JsonData errorParams)
    {
        if (errorCode == "NOT_EXIST_TEAM")
        {
            PopupCommonAlert.Create(errorCode);
            return true;
        }
        return false;
    }
}
