/*
 * Steps through one tutorial's text pages. Each tutorial type has a starting text id, and each
 * background click adds one to a page offset until that type's page limit is reached. At that
 * point the optional callback runs and the popup closes. The character sprite is chosen once per
 * type, when SetInfo runs.
 */
using UnityEngine;

public class PopupTutorial : UIFullScreenPopup
{
    /// <summary>
    /// The enum values index _arrayStartingIndex, so their order must match that array.
    /// </summary>
    public enum TUTORIAL_TYPE
    {
        TUTORIAL_01 = 0,
        TUTORIAL_02,
        TUTORIAL_03,
        TUTORIAL_04,
        TUTORIAL_05,
    };

    public delegate void Callback();

    [SerializeField]
    private AceSpriteChanger _sprChangerCharacter;
    [SerializeField]
    private AceLabelChangerParser _lcpText;

    private TUTORIAL_TYPE _tutorialType;
    private int _tutorialIndex;
    private Callback _callback;

    /// <summary>
    /// Starting TUTORIAL_TEXT ids, one per type in enum order. Each tutorial's pages are read as
    /// consecutive ids from its start.
    /// </summary>
    private int[] _arrayStartingIndex = { (int)TUTORIAL_TEXT.INTRO_01,
                                          (int)TUTORIAL_TEXT.SELF_SCOUT_01,
                                          (int)TUTORIAL_TEXT.PVP_PLAY_01,
                                          (int)TUTORIAL_TEXT.PVP_SCOUT_01,
                                          (int)TUTORIAL_TEXT.PVP_RESULT_01
                                        };

    public static void Create(TUTORIAL_TYPE tutorialType, Callback callback = null, bool isAccumulate = false, bool hasDimmedLayer = false)
    {
        PopupManager.Instance.CreatePopup("PopupTutorial", isAccumulate, hasDimmedLayer, (GameObject goPopup) =>
        {
            var popup = goPopup.GetComponent<PopupTutorial>();
            popup.SetInfo(tutorialType, callback);
        });
    }

    public void SetInfo(TUTORIAL_TYPE tutorialType, Callback callback)
    {
        _tutorialType = tutorialType;
        _tutorialIndex = 0;
        _callback = callback;
        SetCharacter();
        SetText();
    }

    public void SetCharacter()
    {
        switch(_tutorialType)
        {
            case TUTORIAL_TYPE.TUTORIAL_01:
            case TUTORIAL_TYPE.TUTORIAL_03:
            case TUTORIAL_TYPE.TUTORIAL_05:
                _sprChangerCharacter.SetSprite("a");
                break;
            case TUTORIAL_TYPE.TUTORIAL_02:
            case TUTORIAL_TYPE.TUTORIAL_04:
                _sprChangerCharacter.SetSprite("b");
                break;
        }
    }

    public void SetText()
    {
        // TUTORIAL_02 at offset 3 shows SELF_SCOUT_01 + 3.
        var index = _arrayStartingIndex[(int)_tutorialType] + _tutorialIndex;
        _lcpText.SetLabel(index);
    }

    /// <summary>
    /// The offset is incremented before the check, so a limit of 1 shows only the first page: the
    /// first click moves to offset 1, which counts as last, and the popup closes.
    /// </summary>
    public void OnClickBG()
    {
        _tutorialIndex++;
        if (IsLastIndex() == true)
        {
            if (_callback != null)
            {
                _callback();
            }
            PopupManager.Instance.RemovePopup(this);
        }
        else
        {
            SetText();
        }
    }

    /// <summary>
    /// Page counts per type: 1 for 01 and 03, 5 for 02 and 04, and 2 for 05. Type 05 shows offsets
    /// 0 and 1 and closes on the second click. An unlisted value never ends.
    /// </summary>
    public bool IsLastIndex()
    {
        switch (_tutorialType)
        {
            case TUTORIAL_TYPE.TUTORIAL_01:
                if (_tutorialIndex >= 1)
                {
                    return true;
                }
                break;
            case TUTORIAL_TYPE.TUTORIAL_02:
                if (_tutorialIndex >= 5)
                {
                    return true;
                }
                break;
            case TUTORIAL_TYPE.TUTORIAL_03:
                if (_tutorialIndex >= 1)
                {
                    return true;
                }
                break;
            case TUTORIAL_TYPE.TUTORIAL_04:
                if (_tutorialIndex >= 5)
                {
                    return true;
                }
                break;
            case TUTORIAL_TYPE.TUTORIAL_05:
                if (_tutorialIndex >= 2)
                {
                    return true;
                }
                break;
        }
        return false;
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
