/*
 * Base for full-screen popups. When the screen manager reports a notched screen, it moves the top
 * bar down by 40 and the bottom bar up by 50 local units, and makes the top filler sprite 70
 * taller. Any of the three references may be unassigned and is then skipped.
 */
using UnityEngine;

public class UIFullScreenPopup : UIPopup
{
    [SerializeField]
    protected UISprite _sprDummyTop;
    [SerializeField]
    protected GameObject _goTopUI;
    [SerializeField]
    protected GameObject _goBottomUI;

    #region global functions

    public override void CheckNotch()
    {
        if (ScreenManager.Instance != null && ScreenManager.Instance.IsNotchScreen == true)
        {
            ResetNotchSize();
        }
    }

    /// <summary>
    /// The offsets are added to the current values rather than set, so each extra call shifts the
    /// layout again.
    /// </summary>
    public void ResetNotchSize()
    {
        if (_goTopUI != null)
        {
            var pos = _goTopUI.transform.localPosition;
            pos.y -= 40f;
            _goTopUI.transform.localPosition = pos;
        }

        if (_goBottomUI != null)
        {
            var pos = _goBottomUI.transform.localPosition;
            pos.y += 50f;
            _goBottomUI.transform.localPosition = pos;
        }

        if (_sprDummyTop != null)
        {
            _sprDummyTop.height += 70;
        }
    }

    #endregion
}
