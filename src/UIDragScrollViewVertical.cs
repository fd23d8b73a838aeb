using UnityEngine;

/// <summary>
/// Lets a drag on this item scroll its scroll view up and down; the item turns it off while it is
/// dragged itself.
/// </summary>
public class UIDragScrollViewVertical : MonoBehaviour
{
	public UIScrollView scrollView;
}
