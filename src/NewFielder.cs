/*
 * Sprite animation switch for fielders, which fills its animation list from child components at
 * Awake instead of from the inspector. Run, throw, catch and direct setters choose an ANIM_TYPE,
 * and PlayAnim shows the matching child by index. OnCatch also tells the shared ball it has been
 * caught, even when the animation is skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewFielder : MonoBehaviour
{
    /// <summary>
    /// Values index _listSprAnim, so child animation components must appear in hierarchy order
    /// matching this list; for example, RUN_09 is index 15.
    /// </summary>
    public enum ANIM_TYPE
    {
        IDLE = 0,
        RUN_02,
        RUN_04,
        RUN_06,
        RUN_08,
        SLIDING,
        THROW_08,
        THROW_09,
        FLY_CATCH,
        GROUND_CATCH_08,
        GROUND_CATCH_09,
        MID_CATCH_01,
        MID_CATCH_04,
        GROUND_CATCH_02,
        GROUND_CATCH_06,
        RUN_09,         // B2
        THROW_06,
        MID_CATCH_07,
    }

    public enum FielderCategory
    {
        B1 = 0,
        B2,
        B3,
        SS,
        LF,
        CF,
        RF,
        NUM,
    }

    [SerializeField] private ANIM_TYPE _animType;
    private List<CustomizeUISpriteAnimation> _listSprAnim = new List<CustomizeUISpriteAnimation>();

    private void InitAnim()
    {
        // By default GetComponentsInChildren returns only components on active objects, in
        // hierarchy order, so children that are inactive at Awake are left out.
        CustomizeUISpriteAnimation[] listSprAnim = GetComponentsInChildren<CustomizeUISpriteAnimation>();
        foreach(CustomizeUISpriteAnimation spriteAnimation in listSprAnim)
        {
            _listSprAnim.Add(spriteAnimation);
        }
    }

    public void OnIdle()
    {
        _animType = ANIM_TYPE.IDLE;
        PlayAnim();
    }

    public void OnRun(int direction)
    {
        // Direction values other than 2, 4, 6, 8 or 9 keep the previous type, so PlayAnim replays
        // that animation from its start.
        switch (direction)
        {
            case 2:
                _animType = ANIM_TYPE.RUN_02;
                break;
            case 4:
                _animType = ANIM_TYPE.RUN_04;
                break;
            case 6:
                _animType = ANIM_TYPE.RUN_06;
                break;
            case 8:
                _animType = ANIM_TYPE.RUN_08;
                break;
            case 9:
                _animType = ANIM_TYPE.RUN_09;
                break;

            default:
                break;
        }

        PlayAnim();

    }

    public void OnThrow()
    {
        _animType = ANIM_TYPE.THROW_08;
        PlayAnim();

    }

    public void OnCatch(ANIM_TYPE animType, bool isSkipAnim = false)
    {
        if(!isSkipAnim)
        {
            _animType = animType;
            PlayAnim();
            
        }

        // The ball is told it was caught whether or not the catch animation plays.
        CoreResourceManager.Instance.Ball.OnCatched();
    }


    public void SetAnimation(ANIM_TYPE animType)
    {
        _animType = animType;
        PlayAnim();

    }

    public void PlayAnim()
    {
        foreach (CustomizeUISpriteAnimation spriteAnim in _listSprAnim)
        {
            spriteAnim.gameObject.SetActive(false);
        }

        // StopAnim only disables the component, so PlayAnim turns it back on before rewinding.
        _listSprAnim[(int)_animType].enabled = true;
        _listSprAnim[(int)_animType].ResetToBeginning();
        _listSprAnim[(int)_animType].gameObject.SetActive(true);
    }

    public void StopAnim()
    {
        _listSprAnim[(int)_animType].enabled = false;
    }

    private void Awake()
    {
        InitAnim();
    }

    void Start ()
    {
        OnIdle();

    }
}
