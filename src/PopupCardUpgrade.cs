/*
 * Shows the result of a card upgrade. Create opens the popup through PopupManager and hands it the
 * card. SetInfo fills the name, image and level labels, then builds one gauge slot under the grid
 * for each stat whose value differs between the previous and current level. It hides the bottom UI
 * and plays the normal or instant clip. The slots are revealed one per call to ShowStatInfo, in
 * list order. Once the index passes the last slot, the bottom UI is shown again. Each slot is
 * given this popup in its SetInfo.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopupCardUpgrade : UIFullScreenPopup
{
    [SerializeField]
    private Animation _anim;

    [SerializeField]
    private AceLabelParser _lpCardName;

    [SerializeField]
    private UITexture _texCardImage;

    [SerializeField]
    private UILabel _lbCurrentLv;

    [SerializeField]
    private UILabel _lbPrevLv;

    [SerializeField]
    private UIGrid _gridStatInfo;

    [SerializeField]
    private GameObject _goUpgradeGuage;

    /// <summary>
    /// Card being shown; SetCardInfo, SetStatInfo and the instant check all read it.
    /// </summary>
    private InventoryAsset _upgradedCard;

    private int _currentLv;
    private int _prevLv;

    /// <summary>
    /// Index of the next slot ShowStatInfo will play; it only grows until all slots have played.
    /// </summary>
    private int _currentSlotIndex;

    /// <summary>
    /// Indexed by ANIM_TYPE, so the order must match the enum.
    /// </summary>
    private string[] _animNames = { "card_upgrade_01", "card_upgrade_ins" };

    private List<CardUpgradeAttributeSlot> _listCardUpgradeAttributeSlot = new List<CardUpgradeAttributeSlot>();

    private enum ANIM_TYPE
    {
        UPGRADE,
        UPGRADE_INS,
    }

    public static void Create(InventoryAsset upgradedCard, bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupCardUpgrade", isAccumulate, hasDimmedLayer, (goPopup) =>
        {
            PopupCardUpgrade popup = goPopup.GetComponent<PopupCardUpgrade>();
            popup.SetInfo(upgradedCard);
        });
    }

    public void SetInfo(InventoryAsset upgradedCard)
    {
        _upgradedCard = upgradedCard;

        SetCardInfo();
        // SetStatInfo compares stats through _currentLv and _prevLv, so SetCardInfo must run
        // first.
        SetStatInfo();

        _goBottomUI.SetActive(false);

        bool isInstant = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(_upgradedCard.assetCode).HasAttribute(GameConstant.instantAssetAttr);

        if (isInstant)
        {
            _anim.Play(_animNames[(int)ANIM_TYPE.UPGRADE_INS]);
        }
        else
        {
            _anim.Play(_animNames[(int)ANIM_TYPE.UPGRADE]);
        }
    }

    public void SetCardInfo()
    {
        string imagePath = MetaInfoManager.Instance.GetMetaInfoAsset().GetAssetImgPath(_upgradedCard.assetCode);
        string name = MetaInfoManager.Instance.GetMetaInfoAsset().GetAssetName(_upgradedCard.assetCode);

        _texCardImage.mainTexture = Resources.Load(imagePath) as Texture;
        _lpCardName.Id = name;

        // The level is the count of level attachments on the card, and the previous level is taken
        // as one lower. A count of 5 gives "Level 5" and "Level 4".
        _currentLv = _upgradedCard.GetAttachmentCnt(GameConstant.lvAssetCode);

        _prevLv = _currentLv - 1;

        _lbCurrentLv.text = "Level " + _currentLv;
        _lbPrevLv.text = "Level " + _prevLv;
    }

    public void SetStatInfo()
    {
        var assetInfo = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(_upgradedCard.assetCode);

        var listDuelCardStatFeature = assetInfo.GetStatFeatures();
        
        foreach (var stat in listDuelCardStatFeature)
        {
            if (IsStatChanged(stat))
            {
                // Each changed stat gets its own gauge instance. It is parented to the grid with
                // scale and position reset so the grid controls the layout.
                var goGauge = Instantiate(_goUpgradeGuage);
                goGauge.GetComponent<CardUpgradeAttributeSlot>().SetInfo(stat, _currentLv, this);
                // Slots are added in the order of the stat features, which is the order
                // ShowStatInfo plays them.
                _listCardUpgradeAttributeSlot.Add(goGauge.GetComponent<CardUpgradeAttributeSlot>());

                goGauge.transform.parent = _gridStatInfo.transform;
                goGauge.transform.localScale = Vector3.one;
                goGauge.transform.localPosition = Vector3.zero;
            }
        }

        // Repositioning once after all gauges are added lays out every new child together.
        _gridStatInfo.repositionNow = true;
        _gridStatInfo.Reposition();

        // Resetting here makes playback begin at the first slot.
        _currentSlotIndex = 0;
    }

    public bool IsStatChanged(DuelCardStatFeature statFeature)
    {
        // Stats are indexed by level minus one, so level 5 reads stats[4] and its previous level
        // reads stats[3].
        int currentStat = statFeature.stats[_currentLv - 1];
        int prevStat = statFeature.stats[_prevLv - 1];
        
        return !(currentStat == prevStat);
    }

    public void StartShowingStatInfo()
    {
        ShowStatInfo();
    }

    public void ShowStatInfo()
    {
        // 표시할 stat 이 없으면
        if (_currentSlotIndex >= _listCardUpgradeAttributeSlot.Count)
        {
            // Also reached on the first call when no stat changed and the list is empty, so the
            // bottom UI comes back at once.
            OnFinichShowStatInfo();
            return;
        }

        _listCardUpgradeAttributeSlot[_currentSlotIndex].PlayAnim();

        _currentSlotIndex++;
    }

    public void OnFinichShowStatInfo()
    {
        _goBottomUI.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
        // The upgrade sound starts once when the popup object starts.
        SoundPlayer.Instance.Play(SoundPlayer.SOUND.CARD_UPGRADE);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
