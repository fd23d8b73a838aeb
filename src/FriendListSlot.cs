/*
 * Friend slot for the friend list, with no behaviour beyond the base FriendSlot.
 */
using UnityEngine;

public class FriendListSlot : FriendSlot
{
    public override void SetInfo(Friend friend)
    {
        base.SetInfo(friend);
    }

}
