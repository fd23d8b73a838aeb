/*
 * Builds the home screen's card carousel from the equipped deck. SetInfo destroys the previous
 * cards and creates one HomeCard per deck unit under the cover-page scroll. It centres the scroll
 * on the middle card and registers a change handler that plays a haptic tick.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeCardDeck : MonoBehaviour
{

    [SerializeField] private AceCoverPageScroll _coverPageDeck;
    [SerializeField] private GameObject _goHomeCard;
    /// <summary>
    /// Cards made by the last SetInfo, kept so the next call can remove them.
    /// </summary>
    [SerializeField] private List<HomeCard> _listHomeCard = new List<HomeCard>();

    public void SetInfo()
    {
        foreach (HomeCard item in _listHomeCard)
        {
            // Cleared at once with DestroyImmediate so the scroll's Init only sees the new cards.
            DestroyImmediate(item.gameObject);
        }

        _listHomeCard.Clear();

        foreach (DeckUnit unit in GameContext.Instance.EquippedDeck.deckUnits)
        {
            GameObject obj = Instantiate(_goHomeCard);
            obj.transform.parent = _coverPageDeck.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            HomeCard homeCard = obj.GetComponent<HomeCard>();
            homeCard.SetInfo(unit);
            _listHomeCard.Add(homeCard);
        }

        int iDeckCnt = GameContext.Instance.EquippedDeck.deckUnits.Count;
        // Integer division picks the middle index: 5 cards centre on index 2, and 4 cards also
        // centre on index 2.
        int iCenter = iDeckCnt / 2;
        _coverPageDeck.SetCenter(iCenter);
        _coverPageDeck.Init();
        _coverPageDeck.SetOnChangeFun(HandleOnChangeFun);
    }

    /// <summary>
    /// Called when the centred card changes; it only plays a selection haptic.
    /// </summary>
    private void HandleOnChangeFun(GameObject obj, int iNowCur)
    {
        VibrationPlayer.Instance.HapticSelection();
    }


    void Start()
    {
    }

    void Update()
    {
    }
}
