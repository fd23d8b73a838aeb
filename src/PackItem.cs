/*
 * Shows one pack reward entry. SetInfo activates the object, fills the count label and image, and
 * remembers whether the item is instant. PlayAnim later picks the instant or normal clip from that
 * flag.
 */
using UnityEngine;

public class PackItem : MonoBehaviour
{
    private enum ANIM_TYPE
    {
        SHOW_ITEM,
        SHOW_ITEM_INS,
    }

    [SerializeField]
    private Animation _animation;

    [SerializeField]
    private UILabel _lbCount;

    [SerializeField]
    private UITexture _texCardImage;

    private bool _isInstant;

    /// <summary>
    /// Indexed by ANIM_TYPE, so the order of this array must match the order of the enum.
    /// </summary>
    private string[] _animNames = { "Pack_Item_00", "Pack_Item_ins" };

    public void SetInfo(bool isCard, int count, string imgPath, bool isInstant)
    {
        gameObject.SetActive(true);

        // With a count of 3, a card shows "x3" and any other item shows "+3".
        _lbCount.text = isCard ? "x" + count : "+" + count;

        _texCardImage.mainTexture = Resources.Load(imgPath) as Texture;

        _isInstant = isInstant;
    }

    public void PlayAnim()
    {
        if (_isInstant)
        {
            _animation.Play(_animNames[(int)ANIM_TYPE.SHOW_ITEM_INS]);
        }
        else
        {
            _animation.Play(_animNames[(int)ANIM_TYPE.SHOW_ITEM]);
        }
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
