/*
 * Lists the daily ranking from GameContext as slots in a scrolling grid, capped at MAX_SLOT_NUM,
 * then scrolls back to the top.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class PopupRanking : UIFullScreenPopup
{
    [SerializeField]
    private UIScrollView _scrollViewRanking;

    [SerializeField]
    private UIGrid _gridRanking;

    [SerializeField]
    private GameObject _goRankingSlot;

    private List<RankingSlot> _listRankingSlot = new List<RankingSlot>();

    private const int MAX_SLOT_NUM = 50;

    public static void Create(bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupRanking", isAccumulate, hasDimmedLayer, delegate (GameObject goPopup) {
            PopupRanking popup = goPopup.GetComponent<PopupRanking>();
            popup.SetInfo();
        });
    }

    public void SetInfo()
    {
        SetRankingSlots();
    }

    /// <summary>
    /// Destroys every slot from the previous fill, so SetRankingSlots can run again without
    /// stacking rows.
    /// </summary>
    public void ClearSlot()
    {
        foreach (RankingSlot slot in _listRankingSlot)
        {
            GameObject.DestroyImmediate(slot.gameObject);
        }
        _listRankingSlot.Clear();
    }

    /// <summary>
    /// The break comes after the add, so up to MAX_SLOT_NUM (50) slots are created.
    /// </summary>
    public void SetRankingSlots()
    {
        ClearSlot();
        int idx = 0;
        foreach (RankInfo rankInfo in GameContext.Instance.DailyRanksInfo.ranks)
        {
            GameObject newSlot = Instantiate(_goRankingSlot);
            newSlot.transform.parent = _gridRanking.transform;
            newSlot.transform.localPosition = Vector3.zero;
            newSlot.transform.localScale = Vector3.one;
            RankingSlot rankingSlot = newSlot.GetComponent<RankingSlot>();
            // Slot 정보 입력            
            rankingSlot.SetInfo(rankInfo);
            _listRankingSlot.Add(rankingSlot);
			// idx is one less than the number of slots added so far. With 80 ranks the 50th add
			// sees idx 49 and stops; with 10 ranks all 10 are added and the loop ends on its own.
			if (idx >= MAX_SLOT_NUM - 1)
				break;

			++idx;
		}

        _gridRanking.repositionNow = true;
        _gridRanking.Reposition();
        // A top pivot followed by ResetPosition puts the scroll view at the first rank after the
        // grid changes.
        _scrollViewRanking.contentPivot = UIWidget.Pivot.Top;
        _scrollViewRanking.ResetPosition();
    }
}
