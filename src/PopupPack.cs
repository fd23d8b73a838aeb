/*
 * Plays a card pack opening. SetInfo turns exchange results into a merged list of AssetCnt
 * rewards, hides every PackItem and starts the pop animation. Each OpenItem call reveals the next
 * reward on the large card and fills the PackItem at the same index. Once the list is used up,
 * ShowAllItems plays the finish animation and replays each PackItem that is shown.
 * _currentCardIndex is the cursor shared by these calls, and the back button only closes the popup
 * after _isFinished is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupPack : UIFullScreenPopup
{
    /// <summary>
    /// The ordinals index _animNames, so both must keep the same order.
    /// </summary>
    private enum ANIM_TYPE
    {
        POP_ITEM,
        OPEN_ITEM,
        FINISH,
        OPEN_ITEM_INS
    };

    [SerializeField]
    private GameObject _goBtnBack;

    [SerializeField]
    private Animation _anim;

    [SerializeField]
    private UILabel _lbName;

    [SerializeField]
    private AceLabelParser _lpName;

    [SerializeField]
    private UILabel _lbObtainCount;

    [SerializeField]
    private UITexture _texCardImage;

    [SerializeField]
    private UILabel _lbLevel;

    [SerializeField]
    private UISprite _sprPack;

    [SerializeField]
    private List<PackItem> _listPackItem = new List<PackItem>();

    private AssetCnt _currentAssetCnt;

    private int _currentObtainCount;

    private string[] _animNames = {
        "Popup_Pack_01",
        "Pack_Open_01",
        "Popup_Pack_finish_01",
        "Pack_Open_ins"
    };
    /// <summary>
    /// Rewards to reveal, in order; after ArrangeResultItems each asset code appears only once.
    /// </summary>
    private List<AssetCnt> _listAssetCnt = new List<AssetCnt>();

    private bool _isFinished;
    /// <summary>
    /// True when the current card uses the instant open clip; OnClickBG uses it to choose which
    /// clip to skip ahead.
    /// </summary>
    private bool _isInstant;

    private int _currentCardIndex;

    public static void Create(string imgName, List<ExchangeResult> listExchangeResult, bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupPack", isAccumulate, hasDimmedLayer, delegate (GameObject goPopup) {
            PopupPack popup = goPopup.GetComponent<PopupPack>();
            popup.SetInfo(imgName, listExchangeResult);
        });
    }

    public void SetInfo(string imgName, List<ExchangeResult> listExchangeResult)
    {
        _goBtnBack.SetActive(false);

        _sprPack.spriteName = imgName;
        _isFinished = false;
        // A result with use results adds every AssetCnt from its AssetCntsActionResult features
        // unchanged. A result without them becomes one AssetCnt that is kept only for a card asset
        // or AP, so other plain assets and unknown codes are dropped.
        foreach (ExchangeResult result in listExchangeResult)
        {
            if (result.useResults != null && result.useResults.Count > 0)
            {
                foreach (AssetFeature feat in result.useResults)
                {
                    if (feat._type == "AssetCntsActionResult")
                    {
                        foreach (AssetCnt cnt in ((AssetCntsActionResult)feat).assetCnts)
                        {
                            _listAssetCnt.Add(cnt);
                        }
                    }
                }
            }
            else
            {
                AssetCnt assetCnt = new AssetCnt();
                assetCnt.assetCode = result.assetCode;
                assetCnt.cnt = result.cnt;
                MetaAsset metaAsset = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(assetCnt.assetCode);
                if (metaAsset != null)
                {
                    if (metaAsset.HasAttribute(GameConstant.cardAssetAttr) || metaAsset.assetCode == GameConstant.apAssetCode)
                    {
                        _listAssetCnt.Add(assetCnt);
                    }
                }
            }
        }
        ArrangeResultItems();

        foreach (PackItem pItem in _listPackItem)
        {
            pItem.gameObject.SetActive(false);
        }
 
        _goBottomUI.SetActive(false);
        PopItem();
    }

    /// <summary>
    /// Merges entries by asset code into the first entry seen, in place: A×2, B×1, A×3 becomes A×5,
    /// B×1, and the first A object itself now holds 5.
    /// </summary>
    public void ArrangeResultItems()
    {
        // cnt로 합산한다.
        List<AssetCnt> tempList = new List<AssetCnt>();
        foreach (AssetCnt origin in _listAssetCnt)
        {
            bool isAlone = true;
            foreach (AssetCnt target in tempList)
            {
                if (target.assetCode == origin.assetCode)
                {
                    target.cnt += origin.cnt;
                    isAlone = false;
                    break;
                }
            }
            if (isAlone)
            {
                tempList.Add(origin);
            }
        }
        _listAssetCnt.Clear();
        _listAssetCnt = tempList;
       
    }

    public void PopItem()
    {
        _anim.Play(_animNames[(int)ANIM_TYPE.POP_ITEM], PlayMode.StopAll);
    }

    public void OpenItem()
    {
        // Once every reward has been shown, a further call switches to the summary instead of
        // reading past the end of the list.
        if (_currentCardIndex >= _listAssetCnt.Count)
        {
            ShowAllItems();
            return;
        }

        SoundPlayer.Instance.Play(SoundPlayer.SOUND.CARD_APPEAR, 0f, 1f, false);

        _goBtnBack.SetActive(true);

        _currentAssetCnt = _listAssetCnt[_currentCardIndex];

        string s = MetaInfoManager.Instance.GetMetaInfoAsset().GetAssetImgPath(_currentAssetCnt.assetCode);

        string name = MetaInfoManager.Instance.GetMetaInfoAsset().GetAssetName(_currentAssetCnt.assetCode);
        _texCardImage.mainTexture = Resources.Load(s) as Texture;
        _lpName.Id = name;

        MetaAsset metaAsset = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(_currentAssetCnt.assetCode);

        bool isCard = false;
        if (metaAsset != null)
        {
            Debug.LogError(metaAsset.assetCode);
        }
        _isInstant = false;
        if (metaAsset == null || !metaAsset.HasAttribute(GameConstant.cardAssetAttr))
        {
            _lbLevel.gameObject.SetActive(false);
         
        }
        else
        {
            _lbLevel.gameObject.SetActive(true);
            int lv = 1;
            InventoryAsset ownAsset = GameContext.Instance.Inventory.GetOwnAsset(metaAsset.assetCode);
            if(ownAsset != null)
            {
                // A card's level is the owned asset's level attachment count, or 1 when the card
                // is not yet owned.
                lv = ownAsset.GetAttachmentCnt(GameConstant.lvAssetCode);
            }
            _lbLevel.text = "Level " + lv;
            isCard = true;
            _isInstant = metaAsset.HasAttribute(GameConstant.instantAssetAttr);
        }
        _currentObtainCount = _listAssetCnt[_currentCardIndex].cnt;
        // Cards show a multiplier such as "x3", while other assets show "+3".
        _lbObtainCount.text = isCard ? "x" + _currentObtainCount : "+" + _currentObtainCount;

        // PackItem slots are filled by the same index, so _listPackItem needs at least as many
        // entries as there are merged rewards.
        _listPackItem[_currentCardIndex].SetInfo(isCard, _currentObtainCount, s, _isInstant);
        _currentCardIndex++;

        // Rewinding restarts the open clip from the beginning for each new card.
        _anim.Rewind();
        if(_isInstant)
        {
            _anim.Play(_animNames[(int)ANIM_TYPE.OPEN_ITEM_INS]);
        }
        else
        {
            _anim.Play(_animNames[(int)ANIM_TYPE.OPEN_ITEM]);
        }
    }

    public void ShowAllItems()
    {
        _goBtnBack.SetActive(false);
        _anim.Play(_animNames[(int)ANIM_TYPE.FINISH]);
        foreach (PackItem pItem in _listPackItem)
        {
            if (pItem.gameObject.activeSelf)
            {
                pItem.PlayAnim();
            }
        }
        _goBottomUI.SetActive(true);

        _isFinished = true;
    }

    public void OnFinishPack()
    {
    }

    /// <summary>
    /// Tapping the background jumps the running open clip to 80% if it is earlier, so most of the
    /// reveal can be skipped.
    /// </summary>
    public void OnClickBG()
    {
        _goBtnBack.SetActive(false);

        if(_isInstant && _anim[_animNames[(int)ANIM_TYPE.OPEN_ITEM_INS]].normalizedTime < 0.8f)
        {
            _anim[_animNames[(int)ANIM_TYPE.OPEN_ITEM_INS]].normalizedTime = 0.8f;
        }
        else if (!_isInstant && _anim[_animNames[(int)ANIM_TYPE.OPEN_ITEM]].normalizedTime < 0.8f)
        {
            _anim[_animNames[(int)ANIM_TYPE.OPEN_ITEM]].normalizedTime = 0.8f;
        }
    }

    /// <summary>
    /// Back is ignored until the summary has been shown.
    /// </summary>
    public override void OnBackBtnClick()
    {
        if (_isFinished)
        {
            OnClickClose();
        }
    }

    void Start()
    {
        SoundPlayer.Instance.Play(SoundPlayer.SOUND.BOX_OPEN, 0f, 1f, false);
    }

    void Update()
    {
    
    }
}
