/*
 * Friend slot for an incoming friend request. It shows how long ago the request was made and sends
 * accept or reject to the server. The success callback reports the friend and the choice back to
 * the list through the refresh delegate.
 */
using System.Collections;
using UnityEngine;
using LitJson;

public class FriendRequestedSlot : FriendSlot
{
	public delegate void RefreshDelegate(Friend friend, bool acceptFriend);


	[SerializeField] private UILabel _lbElapsedTime;
    [SerializeField] private AceTimer _pastTimer;
	/// <summary>
	/// Set in SetInfo; the accept and reject handlers call it without a null check, so it must be
	/// given before either button is used.
	/// </summary>
	private RefreshDelegate _refreshDelegate;

    public void SetInfo(Friend friend, RefreshDelegate refreshDelegate)
    {
        base.SetInfo(friend);
	    _refreshDelegate = refreshDelegate;

        // Time since the request: server time minus the request date, divided by 1000 before being
        // given to the timer.
        float dateCount = (GameContext.Instance.ServerTime - friend.date) / 1000;
        _pastTimer.SetTimer(dateCount);
    }

    public void OnClickAccept()
    {
        StartCoroutine(AcceptFriend());
    }

    public void OnClickReject()
    {
        StartCoroutine(RejectFriend());
    }

	public IEnumerator AcceptFriend()
	{
	    yield return StartCoroutine(PelveVioCMD.Instance.AcceptFriendRequest(_friend.teamId, ProcessAcceptFriend, ProcessError));
	}
	
	public IEnumerator RejectFriend()
	{
		yield return StartCoroutine(PelveVioCMD.Instance.DenyFriendRequest(_friend.teamId, ProcessRejectFriend, ProcessError));
	}
	
	public void ProcessAcceptFriend(JsonData data)
	{
		// Passes true on accept and false on reject so the owning list can update accordingly.
		_refreshDelegate(_friend, true);
	}
	
	public void ProcessRejectFriend(JsonData data)
	{
		_refreshDelegate(_friend, false);
	}
}
