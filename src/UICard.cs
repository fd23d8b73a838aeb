/*
 * Builds and runs a card deck screen. It fills three grids: the equipped deck (one card per
 * existing slot child), owned cards that are not in the deck, and cards in the asset metadata that
 * are not owned. SetChangeMode puts a copy of the chosen card in a container and switches the deck
 * cards to a different mode. ChangeDeckCard or ChangeDeckCardIndex then updates the deck model and
 * animates the card objects. SetSelectMode restores the panels and sends the deck to the server
 * when the deck reports isNeedUpdate. The sort order shared through deckSortBy cycles over five
 * comparators, which reorder the second grid by reparenting its children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class UICard : MonoBehaviour
{
    /// <summary>
    /// The numeric values matter: OnClickedDeckSort steps by adding 1 and wraps when it reaches
    /// SORT_BY_MAX, and ChangeDeckSortOptionLabel passes the integer to the label parser.
    /// </summary>
    private enum DeckSortBy
    {
        SORT_BY_COST_ASCENDING = 0,
        SORT_BY_COST_DESCENDING = 1,
        SORT_BY_POSITION_BATTER = 2,
        SORT_BY_POSITION_PITCHER = 3,
        SORT_BY_LEVEL_DESCENDING = 4,
        SORT_BY_MAX = 5
    }

    [SerializeField]
    private GameObject _goTopUI;
    [SerializeField]
    private UISprite _sprDummyTop;

    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private AceTable _aceTable;
    [SerializeField]
    private UIGrid _gridDeckCardSlot;
    [SerializeField]
    private UIGrid _gridSecondCardSlot;
    [SerializeField]
    private UIGrid _gridFindableCardSlot;

    /// <summary>
    /// Prefab used for deck-grid cards, and for the incoming card that ChangeDeckCard animates into
    /// a deck slot.
    /// </summary>
    [SerializeField]
    private GameObject _goCardSlot;
    /// <summary>
    /// Prefab used for second-grid entries, and for the copy of the selected card shown in change
    /// mode.
    /// </summary>
    [SerializeField]
    private GameObject _goSecondCardSlot;
    [SerializeField]
    private GameObject _goFindableCardSlot;
    [SerializeField]
    private GameObject _goCardCollection;
    [SerializeField]
    private GameObject _goDeckCollection;
    [SerializeField]
    private GameObject _goDeckFindable;
    [SerializeField]
    private GameObject _goChangePanel;
    [SerializeField]
    private GameObject _goChangeTrigger;
    /// <summary>
    /// Holds at most one card, the copy made by SetChangeMode; its children are destroyed both on
    /// entering and on leaving change mode.
    /// </summary>
    [SerializeField]
    private GameObject _goSelectedCardContainer;
    /// <summary>
    /// Temporary parent that DeckSorting moves the second-grid cards under while it reorders them.
    /// </summary>
    [SerializeField]
    private GameObject _goTempParent;
    [SerializeField]
    private UILabel _lbDeckSortOptionLabel;
    [SerializeField]
    private UILabel _lbFoundCount;

    /// <summary>
    /// The copy created in _goSelectedCardContainer, not the card the player picked; the
    /// one-argument ChangeDeckCard uses it as the incoming card. It is null outside change mode.
    /// </summary>
    private DeckCardSlot _selectedDeckCardSlot;
    private bool _isChangeMode;
    /// <summary>
    /// Set by GenerateFindableCardSlots and read by SetSelectMode, so the findable section stays
    /// hidden after leaving change mode when there are no unowned cards.
    /// </summary>
    private bool _isShowFindableCard = true;
    /// <summary>
    /// Awake sets this to cost descending; SetInfo then sets cost ascending.
    /// </summary>
    private DeckSortBy deckSortBy;

    public bool IsChangeMode
    {
        get { return _isChangeMode; }
        set { _isChangeMode = value; }
    }

    public void SetInfo()
    {
        // The second grid is built already cost-ascending by GetListSecondCard, so it matches this
        // setting without a DeckSorting call.
        deckSortBy = DeckSortBy.SORT_BY_COST_ASCENDING;

        GenerateUserDeckSlots();
        GenerateSecondCardSlots();
        GenerateFindableCardSlots();

        ChangeDeckSortOptionLabel();
        SetFoundCardCountLabel();

        // These resets run after the grids are rebuilt, so they act on the new children.
        _aceTable.ResetPosition();
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Refills the deck grid in place. Only the first child of each slot is removed, then deck unit
    /// i goes into slot child i. The grid must have at least as many children as deck.deckUnits has
    /// entries, or deckCardSlotList[i] throws.
    /// </summary>
    public void GenerateUserDeckSlots()
    {
        List<Transform> deckCardSlotList = _gridDeckCardSlot.GetChildList();

        foreach (Transform deckSlot in deckCardSlotList)
        {
            if (deckSlot.childCount == 0)
                continue;

            Transform removedChild = deckSlot.GetChild(0);
            if (removedChild != null)
            {
                // Destroy takes effect at the end of the frame. Detaching first takes the card out
                // of the hierarchy at once, so childCount and GetChildList no longer see it.
                removedChild.parent = null;
                GameObject.Destroy(removedChild.gameObject);
            }
        }

        Deck deck = GameContext.Instance.EquippedDeck;

        for (int i = 0; i < deck.deckUnits.Count; i++)
        {
            MetaAsset metaAsset = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(deck.deckUnits[i].assetCode);
            // The inventory entry is looked up by the same asset code, so the slot gets both the
            // static card data and the player's copy of it.
            InventoryAsset inventoryAsset = GameContext.Instance.Inventory.GetOwnAsset(metaAsset.assetCode);

            GameObject deckCardSlotObj = GameObject.Instantiate(_goCardSlot);
            deckCardSlotObj.transform.parent = deckCardSlotList[i].transform;
            deckCardSlotObj.transform.localPosition = Vector3.zero;
            deckCardSlotObj.transform.localScale = Vector3.one;
            // Deck-grid cards pass true as the first flag; the second grid and the change-mode
            // copies pass false.
            deckCardSlotObj.GetComponent<DeckCardSlot>().SetInfo(true, false, metaAsset, inventoryAsset);
            deckCardSlotObj.GetComponent<UIToggle>().value = false;
        }
    }

    public void GenerateSecondCardSlots()
    {
        // Every child is detached and destroyed, so repeated calls never leave duplicate entries.
        foreach (Transform child in _gridSecondCardSlot.GetChildList())
        {
            child.parent = null;
            GameObject.Destroy(child.gameObject);
        }

        List<KeyValuePair<MetaAsset, InventoryAsset>> sortedList = GetListSecondCard();

        for (int i = 0; i < sortedList.Count; i++)
        {
            GameObject secondCardObj = GameObject.Instantiate(_goSecondCardSlot);
            secondCardObj.transform.parent = _gridSecondCardSlot.transform;
            secondCardObj.transform.localScale = Vector3.one;
            secondCardObj.transform.localPosition = Vector3.zero;
            secondCardObj.GetComponent<DeckCardSlot>().SetInfo(false, false, sortedList[i].Key, sortedList[i].Value);
            secondCardObj.GetComponent<UIToggle>().value = false;
        }

        _gridSecondCardSlot.Reposition();
    }

    /// <summary>
    /// Goes through owned assets and keeps those with the card attribute that the equipped deck
    /// does not contain, pairing each metadata entry with its inventory entry. The list is sorted
    /// by cost ascending, e.g. costs 5, 3, 4 become 3, 4, 5. List.Sort is not stable, so cards with
    /// equal cost have no fixed relative order.
    /// </summary>
    public List<KeyValuePair<MetaAsset, InventoryAsset>> GetListSecondCard()
    {
        List<KeyValuePair<MetaAsset, InventoryAsset>> sortedList = new List<KeyValuePair<MetaAsset, InventoryAsset>>();
        Inventory inventory = GameContext.Instance.Inventory;
        Deck usedCardDeck = GameContext.Instance.EquippedDeck;

        for (int i = 0; i < inventory.ownAssets.Count; i++)
        {
            MetaAsset asset = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(inventory.ownAssets[i].assetCode);
            if (asset.HasAttribute(GameConstant.cardAssetAttr) && !usedCardDeck.ExistDeck(asset.assetCode))
            {
                KeyValuePair<MetaAsset, InventoryAsset> dataEntry = new KeyValuePair<MetaAsset, InventoryAsset>(asset, inventory.ownAssets[i]);
                sortedList.Add(dataEntry);
            }
        }

        sortedList.Sort((x, y) =>
        {
            // Cost is evaluated at the count of lvAssetCode attachments here, while the
            // DeckSorting comparators use OwnInfo.GetLv().
            return x.Key.GetStat(GameConstant.costStatAttr, x.Value.GetAttachmentCnt(GameConstant.lvAssetCode)).CompareTo
            (y.Key.GetStat(GameConstant.costStatAttr, y.Value.GetAttachmentCnt(GameConstant.lvAssetCode)));
        });

        return sortedList;
    }

    public void GenerateFindableCardSlots()
    {
        foreach (Transform child in _gridFindableCardSlot.GetChildList())
        {
            child.parent = null;
            GameObject.Destroy(child.gameObject);
        }

        List<MetaAsset> sortedList = GetListFindableCard();
        // When the list is non-empty the flag is set to true, but the section is not activated
        // here; SetSelectMode applies the flag.
        if (sortedList.Count > 0)
        {
            _isShowFindableCard = true;
            for (int i = 0; i < sortedList.Count; i++)
            {
                GameObject secondCardObj = GameObject.Instantiate(_goFindableCardSlot);
                secondCardObj.transform.parent = _gridFindableCardSlot.transform;
                secondCardObj.transform.localScale = Vector3.one;
                secondCardObj.transform.localPosition = Vector3.zero;
                secondCardObj.GetComponent<FindableDeckCardSlot>().SetInfo(sortedList[i]);
            }

            _gridFindableCardSlot.Reposition();
        }
        else
        {
            _isShowFindableCard = false;
            _goDeckFindable.SetActive(false);
        }
    }

    /// <summary>
    /// Goes through every metadata asset and keeps cards that no inventory entry matches by code.
    /// They are sorted by cost at level 1, highest first, e.g. costs 2, 7, 4 become 7, 4, 2.
    /// </summary>
    public List<MetaAsset> GetListFindableCard()
    {
        List<MetaAsset> sortedList = new List<MetaAsset>();
        Inventory inventory = GameContext.Instance.Inventory;

        foreach (var asset in MetaInfoManager.Instance.GetMetaInfoAsset().dictAsset)
        {
            if (asset.Value.HasAttribute(GameConstant.cardAssetAttr) && !inventory.ownAssets.Exists(obj => obj.assetCode == asset.Key))
            {
                sortedList.Add(asset.Value);
            }
        }

        sortedList.Sort((x, y) =>
        {
            // y is compared with x, which gives the descending order.
            return y.GetStat(GameConstant.costStatAttr, 1).CompareTo(x.GetStat(GameConstant.costStatAttr, 1));
        });

        return sortedList;
    }

    /// <summary>
    /// Waits one frame before laying out, so Reposition runs after this frame's reparenting and
    /// Destroy calls have taken effect.
    /// </summary>
    public IEnumerator RepositionDeckGrid()
    {
        yield return null;

        _gridSecondCardSlot.Reposition();
        _gridFindableCardSlot.Reposition();
        _aceTable.ResetPosition();
    }

    /// <summary>
    /// One frame later, pins the content to the top pivot and then resets, so the view opens at the
    /// top of the list.
    /// </summary>
    public IEnumerator ResetScrollView()
    {
        yield return null;

        _scrollView.contentPivot = UIWidget.Pivot.Top;
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Enters change mode: hides the three collections, shows the change panel and trigger, and
    /// freezes the scroll view. It then copies the picked card into the container, animating it
    /// over 0.2 seconds from the picked card's world position. Every filled deck slot is switched
    /// with SetCardMode(true, true).
    /// </summary>
    public void SetChangeMode(DeckCardSlot selectedDeckCard)
    {
        _isChangeMode = true;
        _goCardCollection.SetActive(false);
        _goDeckCollection.SetActive(false);
        _goDeckFindable.SetActive(false);
        _goChangePanel.SetActive(true);
        _goChangeTrigger.SetActive(true);
        // The view is reset before it is disabled, so it stays frozen at its start position during
        // change mode.
        _scrollView.ResetPosition();
        _scrollView.enabled = false;
        _aceTable.ResetPosition();

        NGUITools.DestroyChildren(_goSelectedCardContainer.transform);
        GameObject deckCardSlot = GameObject.Instantiate(_goSecondCardSlot);
        // The copy gets the picked card's asset and inventory data, so ChangeDeckCard can later
        // read them from _selectedDeckCardSlot.
        deckCardSlot.GetComponent<DeckCardSlot>().SetInfo(false, true, selectedDeckCard.CardAsset, selectedDeckCard.OwnInfo);
        deckCardSlot.transform.parent = _goSelectedCardContainer.transform;
        deckCardSlot.transform.localScale = Vector3.one;
        deckCardSlot.transform.localPosition = Vector3.zero;
        deckCardSlot.GetComponent<DeckCardSlot>().MoveCard(selectedDeckCard.transform.position, _goSelectedCardContainer.transform.position, 0.2f, _goSelectedCardContainer.transform);
        _selectedDeckCardSlot = deckCardSlot.GetComponent<DeckCardSlot>();

        List<Transform> deckCardSlotList = _gridDeckCardSlot.GetChildList();

        foreach (Transform deckSlot in deckCardSlotList)
        {
            DeckCardSlot deckCardSlotComponent = deckSlot.GetComponentInChildren<DeckCardSlot>();

            if (deckCardSlotComponent != null)
            {
                deckCardSlotComponent.SetCardMode(true, true);
            }
        }
    }

    /// <summary>
    /// Leaves change mode and undoes SetChangeMode: it clears the selected copy, restores the
    /// panels, and re-enables scrolling. Deck slots go back to SetCardMode(false, true). The table
    /// reset is delayed one frame through ResetPosition.
    /// </summary>
    public void SetSelectMode()
    {
        _isChangeMode = false;
        _selectedDeckCardSlot = null;
        NGUITools.DestroyChildren(_goSelectedCardContainer.transform);

        _goCardCollection.SetActive(true);
        _goDeckCollection.SetActive(true);
        _goDeckFindable.SetActive(_isShowFindableCard);
        _goChangePanel.SetActive(false);
        _goChangeTrigger.SetActive(false);
        _scrollView.enabled = true;
        _scrollView.ResetPosition();
        StartCoroutine(ResetPosition());

        List<Transform> deckCardSlotList = _gridDeckCardSlot.GetChildList();

        foreach (Transform deckSlot in deckCardSlotList)
        {
            DeckCardSlot deckCardSlotComponent = deckSlot.GetComponentInChildren<DeckCardSlot>();

            if (deckCardSlotComponent != null)
            {
                deckCardSlotComponent.SetCardMode(false, true);
            }
        }

        // Sends only when the deck model reports isNeedUpdate. The deck string goes to the server;
        // ProcessDeck handles success and ProcessError handles failure.
        if (GameContext.Instance.EquippedDeck.isNeedUpdate)
        {
            StartCoroutine(
                PelveVioCMD.Instance.ChangeDeck(GameContext.Instance.EquippedDeck.GetDeckUnitsStr(), ProcessDeck, ProcessError));
        }
    }

    /// <summary>
    /// Delays the table reset by one frame, so it measures the layout after this frame's activation
    /// changes.
    /// </summary>
    public IEnumerator ResetPosition()
    {
        yield return null;

        _aceTable.ResetPosition();
    }

    /// <summary>
    /// Uses the change-mode copy as the incoming card. It must be called after SetChangeMode;
    /// otherwise _selectedDeckCardSlot is null and reading targetCard.CardAsset throws.
    /// </summary>
    public void ChangeDeckCard(DeckCardSlot currCard)
    {
        ChangeDeckCard(currCard, _selectedDeckCardSlot);
    }

    /// <summary>
    /// currCard leaves the deck and targetCard enters it. A new deck card with targetCard's data
    /// starts at targetCard's position and moves into currCard's slot. The matching second-grid
    /// entry and targetCard are destroyed, and a second-grid entry is made for currCard. It then
    /// leaves change mode and resorts. With usedCardSelected the destination slot comes from
    /// currCard's DragDropSlot.PrevParent instead of its current parent.
    /// </summary>
    public void ChangeDeckCard(DeckCardSlot currCard, DeckCardSlot targetCard, bool usedCardSelected = false)
    {
        // The deck model is updated before any objects are created or destroyed, so a later
        // SetSelectMode can send the new deck.
        GameContext.Instance.EquippedDeck.ChangeCard(currCard.CardAsset.assetCode, targetCard.CardAsset.assetCode);
        GameObject deckCardSlot = GameObject.Instantiate(_goCardSlot);
        deckCardSlot.GetComponent<DeckCardSlot>().SetInfo(false, true, targetCard.CardAsset, targetCard.OwnInfo);
        deckCardSlot.transform.parent = targetCard.transform.parent;
        deckCardSlot.transform.position = targetCard.transform.position;
        deckCardSlot.transform.localScale = Vector3.one;

        Vector3 currPos = targetCard.transform.position;
        Vector3 targetPos = usedCardSelected ? currCard.GetComponent<DragDropSlot>().PrevParent.position : currCard.transform.parent.position;
        deckCardSlot.GetComponent<DeckCardSlot>().MoveCard(currPos, targetPos, 0.2f, usedCardSelected ? currCard.GetComponent<DragDropSlot>().PrevParent : currCard.transform.parent);
        deckCardSlot.GetComponent<DeckCardSlot>().SetUsed(true, false);
        deckCardSlot.GetComponent<DeckCardSlot>().SetCardMode(false, false);

        // Removes the first second-grid entry whose asset code equals the incoming card's; the
        // break stops after one match.
        for (int i = 0; i < _gridSecondCardSlot.transform.childCount; i++)
        {
            DeckCardSlot findCard = _gridSecondCardSlot.transform.GetChild(i).GetComponent<DeckCardSlot>();

            if (findCard != null && findCard.CardAsset.assetCode == targetCard.CardAsset.assetCode)
            {
                findCard.transform.parent = null;
                GameObject.Destroy(findCard.gameObject);
                break;
            }
        }

        GameObject.Destroy(targetCard.gameObject);
        deckCardSlot = GameObject.Instantiate(_goSecondCardSlot);

        deckCardSlot.transform.parent = _gridSecondCardSlot.transform;
        // Placed below the visible rows at local y -400; DeckSorting moves it into its sorted
        // place and the grid lays it out a frame later.
        deckCardSlot.transform.localPosition = new Vector3(0.0f, -400.0f, 0.0f);
        deckCardSlot.transform.localScale = Vector3.one;
        deckCardSlot.GetComponent<DeckCardSlot>().SetInfo(false, false, currCard.CardAsset, currCard.OwnInfo);
        GameObject.Destroy(currCard.gameObject);

        // SetSelectMode runs first, so change mode ends (and the deck may be sent) before the
        // second grid is reordered under the current sort.
        SetSelectMode();

        DeckSorting();
    }

    /// <summary>
    /// Swaps two deck cards: targetCard moves into currCard's current slot, and currCard moves into
    /// the slot targetCard was in before it was dragged (its DragDropSlot.PrevParent). Both moves
    /// take 0.2 seconds, after the deck model swaps the indexes.
    /// </summary>
    public void ChangeDeckCardIndex(DeckCardSlot currCard, DeckCardSlot targetCard)
    {
        GameContext.Instance.EquippedDeck.ChangeCardIndex(currCard.CardAsset.assetCode, targetCard.CardAsset.assetCode);

        Transform tempParent = currCard.transform.parent;
        targetCard.MoveCard(targetCard.transform.position, tempParent.position, 0.2f, tempParent);
        currCard.MoveCard(currCard.transform.position, targetCard.GetComponent<DragDropSlot>().PrevParent.position, 0.2f,
                                      targetCard.GetComponent<DragDropSlot>().PrevParent);
    }

    public void OnClickedDeckSort()
    {
        if (ToastManager.Instance != null)
        {
            ToastManager.Instance.TraceEvent(ToastEventType.CARD_LIST);
        }
        
        // Steps through the enum, e.g. SORT_BY_LEVEL_DESCENDING (4) + 1 gives SORT_BY_MAX (5),
        // which wraps to SORT_BY_COST_ASCENDING (0).
        deckSortBy = deckSortBy + 1;

        if (deckSortBy == DeckSortBy.SORT_BY_MAX)
        { 
            deckSortBy = DeckSortBy.SORT_BY_COST_ASCENDING; 
        }
        
		DeckSorting();
        ChangeDeckSortOptionLabel();
    }

    /// <summary>
    /// Detaches every second-grid card to the temp parent and clears its toggle. It sorts the list
    /// with the comparator for deckSortBy and reattaches the cards in that order; each reattached
    /// card becomes the last child, so sibling order follows the sort. Layout happens one frame
    /// later.
    /// </summary>
    private void DeckSorting()
    {
        List<Transform> sortedList = _gridSecondCardSlot.GetChildList();
        foreach (Transform card in sortedList)
        {
            card.parent = _goTempParent.transform;
            card.GetComponent<UIToggle>().value = false;
        }

        switch (deckSortBy)
        {
            case DeckSortBy.SORT_BY_COST_ASCENDING:
                sortedList.Sort(CostComparatorAscending);
                break;
            case DeckSortBy.SORT_BY_COST_DESCENDING:
                sortedList.Sort(CostComparatorDescending);
                break;
            case DeckSortBy.SORT_BY_POSITION_BATTER:
                sortedList.Sort(PositionComparatorBatter);
                break;
            case DeckSortBy.SORT_BY_POSITION_PITCHER:
                sortedList.Sort(PositionComparatorPitcher);
                break;
            case DeckSortBy.SORT_BY_LEVEL_DESCENDING:
                sortedList.Sort(LvComparatorDescending);
                break;
        }

        foreach (Transform card in sortedList)
        {
            card.parent = _gridSecondCardSlot.transform;
        }

        StartCoroutine(RepositionDeckGrid());
    }

    /// <summary>
    /// In all five comparators a card without DeckCardSlot compares equal to anything. Cost is read
    /// at the card's own level.
    /// </summary>
    public int CostComparatorAscending(Transform A, Transform B)
    {
        DeckCardSlot lhs = A.GetComponent<DeckCardSlot>();
        DeckCardSlot rhs = B.GetComponent<DeckCardSlot>();

        if (lhs == null || rhs == null)
        {
            return 0;
        }

        return lhs.CardAsset.GetStat(GameConstant.costStatAttr, lhs.OwnInfo.GetLv()).CompareTo
      (rhs.CardAsset.GetStat(GameConstant.costStatAttr, rhs.OwnInfo.GetLv()));
    }

    public int CostComparatorDescending(Transform A, Transform B)
    {
        DeckCardSlot lhs = A.GetComponent<DeckCardSlot>();
        DeckCardSlot rhs = B.GetComponent<DeckCardSlot>();

        if (lhs == null || rhs == null)
        {
            return 0;
        }
        // The ascending result is negated, so higher cost comes first.
        return -lhs.CardAsset.GetStat(GameConstant.costStatAttr, lhs.OwnInfo.GetLv()).CompareTo
      (rhs.CardAsset.GetStat(GameConstant.costStatAttr, rhs.OwnInfo.GetLv()));
    }

    /// <summary>
    /// Position rank is 1 for allAssetAttr, 2 for pitcherAssetAttr, and 0 otherwise; allAssetAttr
    /// is checked first, so a card with both attributes ranks 1. Ranks ascend and ties fall back to
    /// cost ascending. Example: a pitcher costing 3 (rank 2) sorts after a rank-0 card costing 5.
    /// </summary>
    public int PositionComparatorBatter(Transform A, Transform B)
    {
        DeckCardSlot lhs = A.GetComponent<DeckCardSlot>();
        DeckCardSlot rhs = B.GetComponent<DeckCardSlot>();

        if (lhs == null || rhs == null)
        {
            return 0;
        }

        int lposition = lhs.CardAsset.HasAttribute(GameConstant.allAssetAttr) ? 1 :
        lhs.CardAsset.HasAttribute(GameConstant.pitcherAssetAttr) ? 2 : 0;

        int rposition = rhs.CardAsset.HasAttribute(GameConstant.allAssetAttr) ? 1 :
        rhs.CardAsset.HasAttribute(GameConstant.pitcherAssetAttr) ? 2 : 0;

        if (lposition == rposition)
        {
            return lhs.CardAsset.GetStat(GameConstant.costStatAttr, lhs.OwnInfo.GetLv()).CompareTo
      (rhs.CardAsset.GetStat(GameConstant.costStatAttr, rhs.OwnInfo.GetLv()));
        }
        return lposition.CompareTo(rposition);
    }

    public int PositionComparatorPitcher(Transform A, Transform B)
    {
        DeckCardSlot lhs = A.GetComponent<DeckCardSlot>();
        DeckCardSlot rhs = B.GetComponent<DeckCardSlot>();

        if (lhs == null || rhs == null)
        {
            return 0;
        }

        int lposition = lhs.CardAsset.HasAttribute(GameConstant.allAssetAttr) ? 1 :
        lhs.CardAsset.HasAttribute(GameConstant.pitcherAssetAttr) ? 2 : 0;

        int rposition = rhs.CardAsset.HasAttribute(GameConstant.allAssetAttr) ? 1 :
        rhs.CardAsset.HasAttribute(GameConstant.pitcherAssetAttr) ? 2 : 0;

        if (lposition == rposition)
        {
            return lhs.CardAsset.GetStat(GameConstant.costStatAttr, lhs.OwnInfo.GetLv()).CompareTo
      (rhs.CardAsset.GetStat(GameConstant.costStatAttr, rhs.OwnInfo.GetLv()));
        }
        // Only the rank is reversed (2, 1, 0); cards with equal rank still sort by cost ascending.
        return -lposition.CompareTo(rposition);
    }

    public int LvComparatorDescending(Transform A, Transform B)
    {
        DeckCardSlot lhs = A.GetComponent<DeckCardSlot>();
        DeckCardSlot rhs = B.GetComponent<DeckCardSlot>();

        if (lhs == null || rhs == null)
        {
            return 0;
        }

        // Higher level first, with no tie-break, so cards with equal level keep no fixed order.
        return -lhs.OwnInfo.GetLv().CompareTo(rhs.OwnInfo.GetLv());
    }

    private void ChangeDeckSortOptionLabel()
    {
        // The label depends on the enum's integer value, so reordering DeckSortBy changes which
        // label is shown.
        _lbDeckSortOptionLabel.GetComponent<AceLabelChangerParser>().SetLabel((int)deckSortBy);
    }

    /// <summary>
    /// Counts metadata assets with the card attribute and how many of them are owned, then shows
    /// "own/total", e.g. 12 owned of 40 gives "12/40". Owned assets missing from the metadata are
    /// not counted.
    /// </summary>
    private void SetFoundCardCountLabel()
    {
        var total = 0;
        var own = 0;
        Inventory inventory = GameContext.Instance.Inventory;

        foreach (var asset in MetaInfoManager.Instance.GetMetaInfoAsset().dictAsset)
        {
            if (asset.Value.HasAttribute(GameConstant.cardAssetAttr))
            {
                total ++;
                if (inventory.ownAssets.Exists(obj => obj.assetCode == asset.Key))
                {
                    own ++;
                }    
            }
        }

        _lbFoundCount.text = own.ToString() + "/" + total.ToString();
    }

    public IEnumerator ResetForUINotch()
    {
        // Runs the two delayed resets one after the other: the table reset, then the scroll reset
        // a frame later.
        yield return StartCoroutine(ResetPosition());
        yield return StartCoroutine(ResetScrollView());
    }

    public void ResetUI()
    {
        // Leaving change mode first restores the panels and scrolling that the toggle and scroll
        // resets depend on.
        if (_isChangeMode)
            SetSelectMode();

        ResetToggle();
        StartCoroutine(ResetScrollView());
    }

    /// <summary>
    /// Clears the first UIToggle found on or under each deck slot and each second-grid card; the
    /// findable grid is not touched.
    /// </summary>
    public void ResetToggle()
    {
        List<Transform> deckCardSlotList = _gridDeckCardSlot.GetChildList();

        foreach (Transform deckSlot in deckCardSlotList)
        {
            UIToggle slotToggle = deckSlot.GetComponentInChildren<UIToggle>();

            if (slotToggle != null)
            {
                slotToggle.value = false;
            }
        }

        List<Transform> secSlot = _gridSecondCardSlot.GetChildList();

        foreach (Transform cardSlot in secSlot)
        {
            UIToggle secToggle = cardSlot.GetComponentInChildren<UIToggle>();

            if (secToggle != null)
            {
                secToggle.value = false;
            }
        }
    }

    public void ProcessDeck(JsonData data)
    {
        // On a successful deck update, the equipped deck is replaced from the server response.
        GameContext.Instance.SetEquippedDeck(data);
    }

    public bool ProcessError(string errorCode, JsonData errorParams)
    {
        if (errorCode == "NOT_EXIST_OWN_ASSET")
        {
        }
        else if (errorCode == "ASSET_DECK_CONSTRAINTS")
        {
        }

        // Returns false for every error code, including the two named codes.
        return false;
    }

    public void KeyBackClicked()
    {
        // In change mode the back key only returns to select mode; otherwise it goes back to the
        // lobby home.
        if (_isChangeMode)
            SetSelectMode();
        else
            UILobby.Instance.OnClickBackHome();
    }

    #region Unity Lifecycle Methods

    /// <summary>
    /// Hides the change panel and trigger, so the screen opens in select mode, and shows the label
    /// for cost descending until SetInfo changes it.
    /// </summary>
    private void Awake()
    {
        deckSortBy = DeckSortBy.SORT_BY_COST_DESCENDING;
        _goChangePanel.SetActive(false);
        _goChangeTrigger.SetActive(false);
        ChangeDeckSortOptionLabel();
    }

    void Start()
    {

    }
    #endregion
}
