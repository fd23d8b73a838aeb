/*
 * Shows one sprite animation at a time for the catcher. Each On method records an animation type,
 * and PlayAnim hides every object in the list, rewinds the entry whose index equals that type's
 * value, and shows it.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewCatcher : MonoBehaviour
{
    public enum ANIM_TYPE
    {
        IDLE = 0,
        CATCH,
        THROW,
        MISS,
    }

    /// <summary>
    /// Used as an index, so _listSprAnim must be ordered IDLE, CATCH, THROW, MISS in the inspector.
    /// </summary>
    [SerializeField] private ANIM_TYPE _animType;
    [SerializeField] private List<CustomizeUISpriteAnimation> _listSprAnim = new List<CustomizeUISpriteAnimation>();

    public void OnIdle()
    {
        _animType = ANIM_TYPE.IDLE;
        PlayAnim();
    }

    public void OnCatch()
    {
        _animType = ANIM_TYPE.CATCH;
        PlayAnim();
    }

    public void OnThrow()
    {
        _animType = ANIM_TYPE.THROW;
        PlayAnim();
    }

    public void OnMiss()
    {
        _animType = ANIM_TYPE.MISS;
        PlayAnim();
    }


    public void PlayAnim()
    {
        foreach(CustomizeUISpriteAnimation spriteAnim in _listSprAnim)
        {
            spriteAnim.gameObject.SetActive(false);
        }

        // The animation is rewound before its object is activated, so it always starts from its
        // first frame.
        _listSprAnim[(int)_animType].ResetToBeginning();
        _listSprAnim[(int)_animType].gameObject.SetActive(true);

    }


    void Start()
    {
        OnIdle();
    }

    void Update()
    {
        
    }
}
