/*
 * Shows the stage list in a scroll view and resets it to the top at once, then again one frame
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupStage : UIFullScreenPopup
{
	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private AceTable _aceTable;

    public static void Create(bool isAccumulate = false, bool hasDimmedLayer = false)
    {
        PopupManager.Instance.CreatePopup("PopupStage", isAccumulate, hasDimmedLayer, delegate (GameObject goPopup) {
            PopupStage popup = goPopup.GetComponent<PopupStage>();
            popup.SetInfo();
        });
    }

    public void SetInfo()
    {
		InitPosition();
		_aceTable.ResetPosition();
		_scrollView.contentPivot = UIWidget.Pivot.Top;
		_scrollView.ResetPosition();

		StartCoroutine(ResetPosition());
	}

	/// <summary>
	/// Waits one frame and resets the scroll view to the top again, then starts the base class
	/// reset without waiting for it.
	/// </summary>
	public override IEnumerator ResetPosition ()
	{
		yield return null;
		_scrollView.contentPivot = UIWidget.Pivot.Top;
		_scrollView.ResetPosition();

		StartCoroutine(base.ResetPosition());
	}
}
