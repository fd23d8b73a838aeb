/*
 * Friend slot for search results, with a click that only logs instead of opening the profile
 * popup.
 */
using UnityEngine;

public class FriendSearchSlot : FriendSlot
{
	public override void OnClickSlot()
	{
		Debug.Log("Friend Search Slot Click");
	}
}
