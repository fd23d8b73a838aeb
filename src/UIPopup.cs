/*
 * Base popup behaviour: rebasing child panel depths as the popup's base depth changes, pushing the
 * popup 10000 along z and pulling it back one frame later, and closing through PopupManager. The
 * back button closes by default.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPopup : MonoBehaviour
{
    private int _oldBaseDepth;
    protected bool _hasDimmedLayer;
    public bool HasDimmedLayer
    {
        get { return _hasDimmedLayer; }
        set { _hasDimmedLayer = value; }
    }

    #region global functions

    public void UpdateDepth(int baseDepth)
    {
        var panels = gameObject.GetComponentsInChildren<UIPanel>();
        foreach (var panel in panels)
        {
            // Each panel moves by the difference between the new and old base, so relative order
            // is kept. A panel at 3 under base 0 becomes 103 at base 100, then 203 at base 200.
            panel.depth = baseDepth + panel.depth - _oldBaseDepth;
        }
        _oldBaseDepth = baseDepth;
    }

    public virtual void CheckNotch()
    {
    }

    public virtual void InitPosition()
    {
        var oldPosition = transform.localPosition;
        oldPosition.z += 10000;
        transform.localPosition = oldPosition;
    }

    /// <summary>
    /// Waits one frame before undoing the InitPosition offset. The two calls are paired; without
    /// this one the popup stays 10000 units away on z.
    /// </summary>
    public virtual IEnumerator ResetPosition()
    {
        yield return null;
        var oldPosition = transform.localPosition;
        oldPosition.z -= 10000;
        transform.localPosition = oldPosition;
    }

    public virtual void OnClickClose()
    {
        PopupManager.Instance.RemovePopup();
    }

    public virtual void OnBackBtnClick()
    {
        OnClickClose();
    }

    #endregion
}
