/*
 * Shows one of three sprite animations for a pitcher, switching by animation type; Start shows the
 * idle one.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewPitcher : MonoBehaviour
{
    public enum ANIM_TYPE
    {
        IDLE,
        PITCH,
        PICK_OFF,
    }

    [SerializeField] private ANIM_TYPE _animType;

    [SerializeField] private List<CustomizeUISpriteAnimation> _listSprAnim = new List<CustomizeUISpriteAnimation>();

    public void OnIdle()
    {
        _animType = ANIM_TYPE.IDLE;
        PlayAnim();
    }

    public void OnPitch()
    {
        _animType = ANIM_TYPE.PITCH;
        PlayAnim();
    }

    public void OnPickOff()
    {
        _animType = ANIM_TYPE.PICK_OFF;
        PlayAnim();
    }

    /// <summary>
    /// The list is indexed by ANIM_TYPE, so it needs one entry per type in the order IDLE, PITCH,
    /// PICK_OFF. Hiding all entries first leaves only the chosen one visible, restarted from its
    /// first frame.
    /// </summary>
    public void PlayAnim()
    {
        foreach (CustomizeUISpriteAnimation anim in _listSprAnim)
        {
            anim.gameObject.SetActive(false);
        }

        _listSprAnim[(int)_animType].ResetToBeginning();
        _listSprAnim[(int)_animType].gameObject.SetActive(true);
    }

    private void Start()
    {
        OnIdle();
    }

    private void Update()
    {
    }
}
