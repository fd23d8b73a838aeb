/*
 * Lets the player rename their team. SetInfo prefills the input with the current team name.
 * OnClickConfirm trims and checks the text, then sends the request with ProcessChangeName for
 * success and ProcessError for error codes. On success the returned team is stored, the home user
 * info is refreshed, tutorial progress is recorded, a toast event is traced and the popup closes.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupChangeName : UIPopup
{
    [SerializeField]
    private UIInput _inputNickname;

    public static void Create(bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupChangeName", isAccumulate, hasDimmedLayer, (goPopup) =>
        {
            PopupChangeName popup = goPopup.GetComponent<PopupChangeName>();
            popup.SetInfo();
        });
    }

    public void SetInfo()
    {
        _inputNickname.value = GameContext.Instance.TeamInfo.teamName;
    }

    public void OnClickConfirm()
    {
        // The trimmed text is written back, so the field shows exactly the value being checked and
        // sent.
        _inputNickname.value = _inputNickname.value.Trim();

        if (_inputNickname.value == string.Empty)
        {
            // For an empty name, a hint goes into the input label and no request is sent.
            _inputNickname.label.text = DataParser.Instance.GetStringById("PopupChangeName_004");
            return;
        }

        // The length is checked after trimming. Sixteen or more characters clear the field;
        // exactly 15 passes.
        if (_inputNickname.value.Length > 15)
        {
            _inputNickname.value = string.Empty;
            _inputNickname.label.text = DataParser.Instance.GetStringById("PopupChangeName_005");
            return;
        }

        string teamName = _inputNickname.value;
        
        StartCoroutine(PelveVioCMD.Instance.ChangeTeamName(teamName, ProcessChangeName, ProcessError));
    }

    public void ProcessChangeName(JsonData data)
    {
        IDictionary map = data;
        JsonData team = AceUtil.Instance.GetNodeJsonData(data, map, "team");

        if (team != null)
        {
            GameContext.Instance.SetTeamInfo(team);
        }

        UILobby.Instance.UIHome.SetUserInfo();
        // The key carries the team id, so progress is kept per team. ProcessError writes the same
        // value on CANNOT_CHANGE_TEAM_NAME.
        PlayerPrefManager.Instance.SetIntForKey("tutorial_progressed_" + GameContext.Instance.TeamInfo.teamId, 3);

        if (ToastManager.Instance != null)
        {
            ToastManager.Instance.TraceEvent(ToastEventType.NAME_CHANGE);
        }

        PopupManager.Instance.RemovePopup();
    }

    /// <summary>
    /// Returns true only for the two codes it handles with an alert; every other code returns
    /// false.
    /// </summary>
    public bool ProcessError(string errorCode, JsonData errorParams)
    {
        if (errorCode == "INVALID_TEAM_NAME")
        {
            // This alert is created with isAccumulate true, while the other branch passes false.
            PopupCommonAlert.Create(errorCode, null, true, true);
            return true;
        }

        if (errorCode == "CANNOT_CHANGE_TEAM_NAME")
        {
            PopupCommonAlert.Create(errorCode, null, false, true);

            PlayerPrefManager.Instance.SetIntForKey("tutorial_progressed_" + GameContext.Instance.TeamInfo.teamId, 3);
            return true;
        }

        return false;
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
