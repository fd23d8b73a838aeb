/*
 * Drag-and-drop item for deck card slots built on the NGUI UIDragDropItem base. On drag start it
 * records the original parent and world position, lifts the item to the drag root and raises its
 * depth. On release it restores collider and depth, then asks the registered delegator whether the
 * drop succeeded. A failed drop returns the item to its old parent and position.
 */
using UnityEngine;

public class DragDropSlot : UIDragDropItem
{
	public Transform PrevParent { get { return _prevParent; } }
	/// <summary>
	/// Callback set through SetInfo; DeckCardSlot registers its OnDragDropRelease here. When it is
	/// unset, every drop counts as failed.
	/// </summary>
	private DragDropDelegator _delegator;
	private Transform _prevParent;
	private Vector3 _prevPos;

	public void SetInfo(DragDropDelegator delegator)
	{
		_delegator = delegator;
	}

	protected override void OnDragDropStart()
	{
		if (!draggedItems.Contains(this))
			draggedItems.Add(this);

		// Stores the original parent in the base field so a failed release can restore it.
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);

		_prevParent = transform.parent;
		_prevPos = transform.position;

		// The collider is off during the drag so the item does not block the surface under the
		// pointer; release turns it back on.
		if (mCollider != null) mCollider.enabled = false;

		// Adds 1000 to the widget depth so the dragged card draws above the others; release
		// subtracts the same 1000.
		AceUtil.Instance.ChangeWidgetDepth (gameObject, 1000);

		if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;

		NGUITools.MarkParentAsChanged(gameObject);
	}

	protected override void OnDragDropRelease (GameObject surface)
	{
		if(mCollider != null) 
			mCollider.enabled = true;

		AceUtil.Instance.ChangeWidgetDepth (gameObject, -1000);

		bool isSucceed = false;

		if (_delegator != null)
		{
	    	isSucceed = _delegator(surface);
		}

		// On failure the item goes back under the saved parent. It slides to the saved world
		// position over 0.2 seconds if it has a TweenPosition, and otherwise jumps there.
		if (!isSucceed)
		{
			mTrans.parent = mParent;

            TweenPosition tween = GetComponent<TweenPosition>();

            if (tween != null)
            {
                tween.worldSpace = true;
                tween.from = transform.position;
                tween.to = _prevPos;
                tween.duration = 0.2f;
                tween.ResetToBeginning();
                tween.AddOnFinished(OnTweenPositionFinished);
                tween.Play(true);
            }
            else
            {
                transform.position = _prevPos;
            }
		}

		NGUITools.MarkParentAsChanged(gameObject);
		OnDragDropEnd(surface);
    }
    
	/// <summary>
	/// Resets the tween to local space once the snap-back ends, so later tweens on the object are
	/// not read as world positions.
	/// </summary>
	public void OnTweenPositionFinished()
	{
		GetComponent<TweenPosition>().worldSpace = false;
	}
}
