/*
 * Shows the post box as a full-screen popup. Create asks PopupManager to build the prefab and then
 * calls SetInfo. SetInfo shows the empty-state object when there are no messages and rebuilds one
 * NoticeMessageSlot per message in GameContext's post box list. The slots are kept in _listSlot,
 * so each rebuild can destroy the previous ones first.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupNotice : UIFullScreenPopup
{
    /// <summary>
    /// Slots made by SetSlots; ClearSlot destroys their objects and empties the list.
    /// </summary>
    private List<NoticeMessageSlot> _listSlot = new List<NoticeMessageSlot>();

    [SerializeField]
    private GameObject _goNoMessage;

    [SerializeField]
    private UIScrollView _scrollViewMessageSlot;

    [SerializeField]
    private UIGrid _gridMessageSlot;

    [SerializeField]
    private GameObject _goMessageSlot;

    public static void Create(bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupNotice", isAccumulate, hasDimmedLayer, delegate (GameObject goPopup) {
            PopupNotice popup = goPopup.GetComponent<PopupNotice>();
            popup.SetInfo();
        });
    }

    public void SetInfo()
    {
        _goNoMessage.SetActive(GameContext.Instance.PostBoxInfo.listMessage.Count == 0);
        SetSlots();
    }

    public void ClearSlot()
    {
        foreach (NoticeMessageSlot slot in _listSlot)
        {
            UnityEngine.Object.DestroyImmediate(slot.gameObject);
        }
        _listSlot.Clear();
    }

    public void SetSlots()
    {
        // Old slots are destroyed first so a refresh does not leave duplicates in the grid.
        ClearSlot();

        foreach (MessageInfo message in GameContext.Instance.PostBoxInfo.listMessage)
        {
            GameObject goItem = Instantiate(_goMessageSlot);
            goItem.transform.parent = _gridMessageSlot.transform;
            goItem.transform.localPosition = Vector3.zero;
            goItem.transform.localScale = Vector3.one;
            NoticeMessageSlot slot = goItem.GetComponent<NoticeMessageSlot>();
            slot.SetInfo(message);
            _listSlot.Add(slot);
        }

        // The new children are laid out at once, then the scroll view is pinned to its top so the
        // list opens at the first message.
        _gridMessageSlot.repositionNow = true;
        _gridMessageSlot.Reposition();

        _scrollViewMessageSlot.contentPivot = UIWidget.Pivot.Top;
        _scrollViewMessageSlot.ResetPosition();

    }

    void Start()
    {
    }

    void Update()
    {
    
    }
}
