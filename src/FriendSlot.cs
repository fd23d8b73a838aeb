/*
 * Base slot for one friend row. SetInfo fills the name, invite id, duel points and level labels
 * and their sprites. A click opens the profile popup, fetching the other team's info from the
 * server the first time and caching it in _otherTeamInfo. ProcessError shows an alert for three
 * known error codes.
 */
using System.Collections;
using LitJson;
using UnityEngine;

public class FriendSlot : MonoBehaviour
{
    public Friend Friend { get { return _friend; } }
    [SerializeField] protected UILabel _labelName;
    [SerializeField] protected UILabel _labelLv;
    [SerializeField] protected UILabel _labelElo;
    [SerializeField] protected UILabel _labelPlayerId;
    [SerializeField] protected AceSpriteChanger _sprChangerElo;
    [SerializeField] protected AceSpriteChanger _sprChangerLv;

	protected Friend _friend;
	/// <summary>
	/// Filled by ProcessOtherTeamInfo; while it is null, ShowPopupProfile asks the server instead
	/// of opening the popup.
	/// </summary>
	protected OtherTeamInfo _otherTeamInfo;

    public virtual void SetInfo(Friend friend)
    {
        _friend = friend;

        _labelName.text = _friend.teamName;

        AceLabelParser playerIdParser = _labelPlayerId.GetComponent<AceLabelParser>();
		
        string playerIdFormat = playerIdParser.GetLabelFormat();
	    // The id label is written only when its parser gives a non-empty format string.
	    if (playerIdFormat != string.Empty)
	    {
		    _labelPlayerId.text = string.Format(playerIdFormat, _friend.inviteId);
	    }

        _labelElo.text = _friend.duelPoint.ToString();
        _labelLv.text = _friend.lv.ToString();

        // Sprite names are zero-padded numbers: an elo sprite index of 3 becomes "03", and level 7
        // becomes "007".
        _sprChangerElo.SetSprite(string.Format("{0:00}", AceUtil.Instance.GetEloSpriteIndex(_friend.duelPoint)));
        _sprChangerLv.SetSprite(string.Format("{0:000}", friend.lv));
    }

	public virtual void OnClickSlot()
	{
		ShowPopupProfile();
	}

	public void ShowPopupProfile()
	{
		if(_otherTeamInfo != null)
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
		yield return StartCoroutine(PelveVioCMD.Instance.GetOtherTeamInfo(_friend.teamId, ProcessOtherTeamInfo, ProcessError));
	}

	/// <summary>
	/// Stores the parsed "teamDetail" node when present, then calls ShowPopupProfile again, which
	/// opens the popup once the info is cached.
	/// </summary>
	public void ProcessOtherTeamInfo(JsonData data)
	{
		IDictionary info = data as IDictionary;
		JsonData teamDetail = AceUtil.Instance.GetNodeJsonData(data, info, "teamDetail");
		if(teamDetail != null)
		{
			_otherTeamInfo = JsonMapper.ToObject<OtherTeamInfo>(teamDetail.ToJson());
		}

		ShowPopupProfile();
    }

	/// <summary>
	/// Returns true only for the three listed codes, after showing an alert with the code; any
	/// other code returns false.
	/// </summary>
	public bool ProcessError(string errorCode, JsonData errorParams)
	{
	    if (errorCode == "NOT_EXIST_TEAM" || errorCode == "ALREADY_FRIEND" || errorCode == "DUPLICATE_FRIEND_REQUEST")
	    {
			PopupCommonAlert.Create(errorCode, null, false, true);
		    return true;
	    }
		
		return false;
	}
}
