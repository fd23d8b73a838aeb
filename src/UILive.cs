/*
 * Builds the replay list page. SetInfo keeps the replay list and rebuilds the slots: it destroys
 * the old slot objects, instantiates up to 20 new ones under the table, then repositions the table
 * and scrolls to the top. The notch and reset paths wait one frame before resetting the scroll
 * view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class UILive : MonoBehaviour
{
    [SerializeField]
    private GameObject _goTopUI;
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private GameObject _goReplaySlot;
    [SerializeField]
    private UITable _tableSlot;

    /// <summary>
    /// Slots made by the last rebuild; ClearList destroys exactly these and no other table
    /// children.
    /// </summary>
    List<ReplaySlot> _listReplaySlot = new List<ReplaySlot>();

    /// <summary>
    /// Replays after the 20th are not shown.
    /// </summary>
    const int MAX_SLOT_NUM = 20;

    ReplayListInfo _replayListInfo;

    public void SetInfo(ReplayListInfo replayListInfo)
    {
        this._replayListInfo = replayListInfo;

        GenerateReplaySlots();
    }

    public void ClearList()
    {
        foreach (ReplaySlot replaySlot in _listReplaySlot)
        {
            // DestroyImmediate removes the old slots at once, so the Reposition later in the same
            // frame lays out only the new ones; Destroy would wait until the end of the frame.
            DestroyImmediate(replaySlot.gameObject);
        }

        _listReplaySlot.Clear();
    }

    public void GenerateReplaySlots()
    {
        ClearList();

        // A null replay list leaves the table empty after the clear.
        if (_replayListInfo.replays != null)
        {
            int count = 0;

            foreach (ReplayInfo replayInfo in _replayListInfo.replays)
            {
                if (count >= MAX_SLOT_NUM)
                {
                    break;
                }

                GameObject goReplay = GameObject.Instantiate(_goReplaySlot);
                goReplay.transform.parent = _tableSlot.transform;
                // Position and scale are reset after parenting so every slot starts from a neutral
                // local transform before the table lays it out.
                goReplay.transform.localPosition = Vector3.zero;
                goReplay.transform.localScale = Vector3.one;
                ReplaySlot replaySlot = goReplay.GetComponent<ReplaySlot>();
                replaySlot.SetInfo(replayInfo);
                _listReplaySlot.Add(replaySlot);

                count++;
            }
        }

        _tableSlot.repositionNow = true;
        _tableSlot.Reposition();

        _scrollView.contentPivot = UIWidget.Pivot.Top;
        _scrollView.ResetPosition();
    }

    public void ResetTopUI()
    {
        Vector3 vPos = _goTopUI.transform.localPosition;
        // Moves the top bar 40 units down from its current position; repeated calls add up.
        vPos.y -= 40;
        _goTopUI.transform.localPosition = vPos;
    }

    public IEnumerator ResetForUINotch()
    {
        ResetTopUI();

        yield return StartCoroutine(ResetScrollView());

    }

    public IEnumerator ResetScrollView()
    {
        // Waits one frame before resetting, so layout changes made in the same frame have applied.
        yield return null;

        _scrollView.contentPivot = UIWidget.Pivot.Top;
        _scrollView.ResetPosition();
    }

    public void ResetUI()
    {
        StartCoroutine(ResetScrollView());
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
