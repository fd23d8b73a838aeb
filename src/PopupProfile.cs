/*
 * Shows a team profile: name, invite id, level, duel point rating, win/draw/loss counts, and the
 * equipped deck as card slots in a grid. One Create reads the player's own team from GameContext
 * and hides the remove button. The other Create takes an OtherTeamInfo and shows the button only
 * if that team is in the friend list. Removing a friend sends a server request, and its response
 * updates GameContext, the lobby and the button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class PopupProfile : UIFullScreenPopup
{
    [SerializeField] private UILabel _lbUserName;

    [SerializeField] private UILabel _lbUserId;

    [SerializeField] private UILabel _lbLv;
    [SerializeField] private AceSpriteChanger _sprChangerLv;

    [SerializeField] private UILabel _lbCurrentElo;
    [SerializeField] private AceSpriteChanger _sprChangerElo;

    [SerializeField] private UILabel _lbWinCount;
    [SerializeField] private UILabel _lbDrawCount;
    [SerializeField] private UILabel _lbLoseCount;

    [SerializeField] private UIGrid _gridDeckSlot;
    [SerializeField] private GameObject _goCardSlot;

    [SerializeField] private GameObject _goBtnRemove;

    /// <summary>
    /// Team id of the shown profile; the remove-friend request sends it.
    /// </summary>
    private int _teamId;

    /// <summary>
    /// Slots made by the own-team SetDeck, kept so that a later call can destroy them before
    /// building again.
    /// </summary>
    private List<CardSlot> _listCardSlot = new List<CardSlot>();

    // for my team information
    public static void Create(bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupProfile", isAccumulate, hasDimmedLayer, delegate (GameObject goPopup)
        {
            PopupProfile popup = goPopup.GetComponent<PopupProfile>();
            popup.SetInfo();
        });
    }

    public void SetInfo()
    {
        TeamInfo teamInfo = GameContext.Instance.TeamInfo;

        _teamId = teamInfo.teamId;

        SetUserInfo(teamInfo);
        SetRecordInfo(teamInfo);
        SetDeck();

        _goBtnRemove.SetActive(false);
    }

    private void SetUserInfo(TeamInfo teamInfo)
    {
        _lbUserName.text = teamInfo.teamName;
        _lbUserId.text = teamInfo.inviteId;
        _lbLv.text = teamInfo.lv.ToString();
        // The level sprite name is zero-padded to three digits: level 7 gives 007.
        _sprChangerLv.SetSprite(string.Format("{0:000}", teamInfo.lv));

        int currentElo = teamInfo.duelPoint;
        _lbCurrentElo.text = currentElo.ToString();
        // The Elo sprite index is padded to two digits: index 3 gives 03.
        _sprChangerElo.SetSprite(string.Format("{0:00}", AceUtil.Instance.GetEloSpriteIndex(teamInfo.duelPoint)));
    }

    private void SetRecordInfo(TeamInfo teamInfo)
    {
        _lbWinCount.text = teamInfo.winCnt.ToString();
        _lbDrawCount.text = teamInfo.drawCnt.ToString();
        _lbLoseCount.text = teamInfo.loseCnt.ToString();
    }

    private void SetDeck()
    {
        foreach (CardSlot cs in _listCardSlot)
        {
            DestroyImmediate(cs.gameObject);
        }
        _listCardSlot.Clear();

        foreach (DeckUnit deckUnit in GameContext.Instance.EquippedDeck.deckUnits)
        {
            GameObject goCardSlot = Instantiate(_goCardSlot);
            // Assigning the parent keeps the world transform, so local position and scale are
            // reset afterwards. This puts the slot at the grid origin with unit scale before the
            // grid lays it out.
            goCardSlot.transform.parent = _gridDeckSlot.transform;
            goCardSlot.transform.localPosition = Vector3.zero;
            goCardSlot.transform.localScale = Vector3.one;
            CardSlot cardSlot = goCardSlot.GetComponent<CardSlot>();

            // The card level comes from the player's own inventory entry for that asset code.
            int lv = GameContext.Instance.Inventory.GetOwnAsset(deckUnit.assetCode).GetLv();
            cardSlot.SetInfo(deckUnit, lv);
            _listCardSlot.Add(cardSlot);
        }

        _gridDeckSlot.Reposition();
        // Reposition lays the grid out now, and repositionNow asks for another pass on its next
        // update.
        _gridDeckSlot.repositionNow = true;
    }

    // for other person's team information
    public static void Create(OtherTeamInfo otherTeamInfo, bool isAccumulate = false, bool hasDimmedLayer = true)
	{
        PopupManager.Instance.CreatePopup("PopupProfile", isAccumulate, hasDimmedLayer, delegate (GameObject goPopup) {
			PopupProfile popup = goPopup.GetComponent<PopupProfile>();
			popup.SetInfo(otherTeamInfo);
        });
	}

	public void SetInfo(OtherTeamInfo otherTeamInfo)
	{
        _teamId = otherTeamInfo.teamId;
        
		// OtherTeamInfo is accepted where TeamInfo is expected, so the same label code fills both
		// kinds of profile.
		SetUserInfo(otherTeamInfo);
        SetRecordInfo(otherTeamInfo);
		SetDeck(otherTeamInfo);
        _goBtnRemove.SetActive(GameContext.Instance.FriendList.IsFriend(_teamId));
    }

    private void SetDeck(OtherTeamInfo otherTeamInfo)
    {
        for (int i = 0; i < otherTeamInfo.deckUnits.Count; ++i)
        {
            GameObject goCardSlot = Instantiate(_goCardSlot);            

            // Here the level comes from the other team's own assets, not the local inventory.
            goCardSlot.GetComponent<CardSlot>().SetInfo(otherTeamInfo.deckUnits[i], otherTeamInfo.GetOwnAsset(otherTeamInfo.deckUnits[i].assetCode).GetLv());
            
            goCardSlot.transform.parent = _gridDeckSlot.transform;
            goCardSlot.transform.localScale = Vector3.one;
            goCardSlot.transform.localPosition = Vector3.zero;
        }

        _gridDeckSlot.Reposition();
    }

    public void OnClickRemoveFriend()
    {
        StartCoroutine(PelveVioCMD.Instance.RemoveFriend(_teamId, ProcessRemoveFriend, ProcessError));
    }

    public void ProcessRemoveFriend(JsonData data)
    {
        IDictionary dict = data;
        // The id removed is the one the server returns in friendTeamId, not _teamId.
        int teamId = AceUtil.Instance.GetIntJsonData(data, dict, "friendTeamId");
        GameContext.Instance.RemoveFriend(teamId);
        UILobby.Instance.RemoveFriend(teamId);
        _goBtnRemove.SetActive(false);
    }

    public bool ProcessError(string errorCode, JsonData errorParams)
    {
        // 에러 발생!
        // 서버로부터 받은 응답값을 담고 있는 errorCode 에 따라 적절한 처리를 수행한다.
        if (errorCode == "NOT_EXIST_TEAM")
        {
            // The alert is created with the error code itself as its argument.
            PopupCommonAlert.Create(errorCode);
            return true;
        }
        else
        {
            // 위에서 예기치 않은 처리를 수행하지 않았다면 false 를 리턴하여 PelveVioCMD.ErrorProcessor에서 범용 처리로직으로 넘어간다
            return false;
        }
    }
}
