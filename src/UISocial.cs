/*
 * Builds the friends screen from the friend list cached in GameContext. SetInfo destroys any old
 * rows, adds a row per friend to one grid and a row per received request to the other, lays out
 * both grids, and resets the scroll view a frame later. Each request row gets OnRefreshRequest as
 * its callback, which updates the cached list and the rows together. The invite button sends the
 * typed id through a PelveVioCMD coroutine, and both of its handlers answer with a popup. The two
 * slot lists own the row objects, and every removal destroys the object and drops it from its
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Friends page: the team's friends, the friend requests it has received, and an invite by the
/// other team's invite id.
/// </summary>
public class UISocial : MonoBehaviour
{
	[SerializeField] private GameObject _goTopUI;
	[SerializeField] private UIScrollView _scrollView;
	[SerializeField] private GameObject _goFriendListSlot;
	[SerializeField] private GameObject _goFriendRequestedSlot;
	[SerializeField] private UIGrid _gridFriend;
	[SerializeField] private UIGrid _gridRequest;
	[SerializeField] private UIInput _inputInviteId;
	[SerializeField] private UILabel _lbMyInviteId;

	private List<FriendSlot> _listFriendSlot = new List<FriendSlot>();
	private List<FriendSlot> _listRequestSlot = new List<FriendSlot>();

	public void SetInfo()
	{
		ClearList();

		_lbMyInviteId.text = GameContext.Instance.TeamInfo.inviteId;

		FriendList friendList = GameContext.Instance.FriendList;
		foreach (Friend friend in friendList.friends)
			AddFriendSlot(friend);

		foreach (Friend friend in friendList.requests)
		{
			FriendRequestedSlot slot = CreateSlot(_goFriendRequestedSlot, _gridRequest).GetComponent<FriendRequestedSlot>();
			slot.SetInfo(friend, OnRefreshRequest);
			_listRequestSlot.Add(slot);
		}

		_gridFriend.Reposition();
		_gridRequest.Reposition();
		ResetUI();
	}

	private void AddFriendSlot(Friend friend)
	{
		FriendListSlot slot = CreateSlot(_goFriendListSlot, _gridFriend).GetComponent<FriendListSlot>();
		slot.SetInfo(friend);
		_listFriendSlot.Add(slot);
	}

	private GameObject CreateSlot(GameObject prefab, UIGrid grid)
	{
		// Setting transform.parent keeps the world position, so local position and scale are
		// reset. This puts the row at the grid's origin at unit size until Reposition moves it to
		// its cell.
		GameObject goSlot = Instantiate(prefab);
		goSlot.transform.parent = grid.transform;
		goSlot.transform.localPosition = Vector3.zero;
		goSlot.transform.localScale = Vector3.one;
		return goSlot;
	}

	private void RemoveSlot(List<FriendSlot> listSlot, int teamId)
	{
		// Only the first slot of that team is removed; when none is found, nothing happens.
		FriendSlot slot = listSlot.Find(obj => obj.Friend.teamId == teamId);
		if (slot != null)
		{
			listSlot.Remove(slot);
			// DestroyImmediate takes the row out of the grid's children at once. Destroy would
			// wait until the frame ends, and the Reposition that callers run next would still
			// place the row.
			DestroyImmediate(slot.gameObject);
		}
	}

	public void RemoveFriend(int teamId)
	{
		// Only the row goes; unlike OnRefreshRequest, this leaves the cached FriendList as it is.
		RemoveSlot(_listFriendSlot, teamId);
		_gridFriend.Reposition();
	}

	/// <summary>
	/// An answered request leaves the list; an accepted one joins the friends.
	/// </summary>
	public void OnRefreshRequest(Friend friend, bool acceptFriend)
	{
		FriendList friendList = GameContext.Instance.FriendList;
		friendList.requests.Remove(friend);
		RemoveSlot(_listRequestSlot, friend.teamId);

		if (acceptFriend)
		{
			friendList.friends.Add(friend);
			AddFriendSlot(friend);
		}

		_gridFriend.Reposition();
		_gridRequest.Reposition();
	}

	public void OnClickInvite()
	{
		string inviteId = _inputInviteId.value.Trim();
		if (inviteId == string.Empty)
			return;

		StartCoroutine(PelveVioCMD.Instance.InviteFriend(inviteId, ProcessInvite, ProcessInviteError));
	}

	public void ProcessInvite(JsonData data)
	{
		_inputInviteId.value = string.Empty;
		PopupCommonAlert.Create("INVITE_FRIEND_SUCCESS");
	}

	/// <summary>
	/// Every refusal (no such team, already a friend, already asked) is shown by its code.
	/// </summary>
	public bool ProcessInviteError(string errorCode, JsonData errorParams)
	{
		PopupCommonAlert.Create(errorCode);
		return true;
	}

	public void ClearList()
	{
		foreach (FriendSlot slot in _listFriendSlot)
			DestroyImmediate(slot.gameObject);
		foreach (FriendSlot slot in _listRequestSlot)
			DestroyImmediate(slot.gameObject);

		// The lists are cleared after the loops, because changing a List while foreach walks it
		// throws.
		_listFriendSlot.Clear();
		_listRequestSlot.Clear();
	}

	public IEnumerator ResetForUINotch()
	{
		Vector3 vPos = _goTopUI.transform.localPosition;
		vPos.y -= 40;
		_goTopUI.transform.localPosition = vPos;

		yield return StartCoroutine(ResetScrollView());
	}

	/// <summary>
	/// Waits one frame so the grids are laid out before the scroll view measures its content.
	/// </summary>
	public IEnumerator ResetScrollView()
	{
		yield return null;

		_scrollView.contentPivot = UIWidget.Pivot.Top;
		_scrollView.ResetPosition();
	}

	public void ResetUI()
	{
		StartCoroutine(ResetScrollView());
	}
}
