/*
 * Shows a batter as one of several sprite animations and switches which one is visible when the
 * batter's state changes. Each On method records the state and calls PlayAnim, which picks the
 * animation by the state's enum position; Start begins in the idle stance.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewHitter : MonoBehaviour
{
    /// <summary>
    /// The enum order is also the index into _listSprAnim, so the list must hold the animations in
    /// this same order.
    /// </summary>
    public enum ANIM_TYPE
    {
        IDLE,
        HIT,
        BUNT,
        BEAN_BALL,
    }

    [SerializeField]
    ANIM_TYPE _animType = ANIM_TYPE.IDLE;

    // アニメーションのオブジェクト
    [SerializeField]
    List<CustomizeUISpriteAnimation> _listSprAnim = new List<CustomizeUISpriteAnimation>();

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    // 構え
    public void OnIdle()
    {
        _animType = ANIM_TYPE.IDLE;
        PlayAnim();
    }

    public void OnHit()
    {
        _animType = ANIM_TYPE.HIT;
        PlayAnim();
    }

    public void OnBunt()
    {
        _animType = ANIM_TYPE.BUNT;
        PlayAnim();
    }

    public void OnBeanball()
    {
        _animType = ANIM_TYPE.BEAN_BALL;
        PlayAnim();
    }

    public void PlayAnim()
    {
        // 一度すべてのアニメーションを消す
        foreach (var anim in _listSprAnim)
        {
            anim.gameObject.SetActive(false);
        }
        // 現在の状態に合わせてアニメーションをONにする
        _listSprAnim[(int)_animType].ResetToBeginning();
        _listSprAnim[(int)_animType].gameObject.SetActive(true);
    }

    // バッターが構える動き（当てに行く動きをするか）
    public bool IsHitterStay()
    {
        // Returns true for the listed results read from the shared GamePlayManager, and false for
        // any other result.
        PitchingResultType pr = GamePlayManager.Instance.PlayResultMsg.PitchingResult;
        return (pr == PitchingResultType.NONE || pr == PitchingResultType.STRIKE
            || pr == PitchingResultType.BALL || pr == PitchingResultType.PICK_OFF
            || pr == PitchingResultType.PITCH_OUT || pr == PitchingResultType.STEAL_BASE
            || pr == PitchingResultType.FULL_COUNT || pr == PitchingResultType.TWO_STRIKE
            || pr == PitchingResultType.THREE_BALL || pr == PitchingResultType.WILD_PITCH
            || pr == PitchingResultType.PICK_OFF_FAIL || pr == PitchingResultType.PITCH_OUT_FAIL
        );
    }

    void Start()
    {
        OnIdle();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
