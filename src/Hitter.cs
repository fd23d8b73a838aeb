/*
 * Controls a 3D hitter model through an Animator, switching among idle, batting and running clips
 * and recording which one is active. While not running, OnAnimatorIK turns the model's gaze toward
 * the pitcher on each IK pass. OnFinishedBat shows the final result and moves each runner with its
 * matching info. It then keeps or hides the hitter based on the pitching result.
 */
using UnityEngine;

public class Hitter : MonoBehaviour
{
    public enum STATE
    {
        IDLE        = 0,
        BAT         = 1,
        RUN         = 2,
    }

    /// <summary>
    /// Read only by OnAnimatorIK, to decide whether to apply look-at.
    /// </summary>
    private STATE _state;

    [SerializeField] private Animator _animator;

    // Method
    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);

        if (isActive)
        {
            OnIdle();
        }
    }

    public void OnIdle()
    {
        _state = STATE.IDLE;

        _animator.SetFloat("Speed", 1f);
        _animator.Play("Idle1", -1, 0.4f);
    }

    public void OnBat()
    {
        _state = STATE.BAT;

        _animator.SetFloat("Speed", 3f);
        // Batting plays at triple speed from 10% into the clip; idle plays at normal speed from
        // 40%.
        _animator.Play("Bat", -1, 0.1f);

    }

    public void OnRun()
    {
        _state = STATE.RUN;

        _animator.SetFloat("Speed", 1f);
        _animator.Play("Basic_Run_03", -1, 0.1f);

    }

    public void OnFinishedBat()
    {
        // Show Result
        GamePlayManager.Instance.UIMainGame.ShowResultFinal();

        // Run Runner
        for(int i = 0; i < GamePlayManager.Instance.ListRunnerInfo.Count; ++i)
        {
            CoreResourceManager.Instance.ListRunner[i].OnRun(GamePlayManager.Instance.ListRunnerInfo[i]);
        }
        // A hitter who stays is shown again and reset to idle through SetActive.
        SetActive(IsHitterStay());
    }

    public bool IsHitterStay()
    {
        PitchingResultType resultType = GamePlayManager.Instance.PlayResultMsg.PitchingResult;
        return resultType == PitchingResultType.NONE
            || resultType == PitchingResultType.STRIKE
            || resultType == PitchingResultType.BALL
            || resultType == PitchingResultType.PICK_OFF
            || resultType == PitchingResultType.PITCH_OUT
            || resultType == PitchingResultType.STEAL_BASE
            || resultType == PitchingResultType.FULL_COUNT
            || resultType == PitchingResultType.TWO_STRIKE
            || resultType == PitchingResultType.THREE_BALL;

    }
    // Life Cycle
    private void OnAnimatorIK()
    {
        // Unity calls this only for Animator layers with IK Pass enabled; while running, look-at
        // is left unset for that pass.
        if(_state != STATE.RUN)
        {
            _animator.SetLookAtWeight(1f);
            _animator.SetLookAtPosition(CoreResourceManager.Instance.Pitcher.transform.position);
        }
    }

    void Start()
    {
        OnIdle();
    }

    void Update()
    {
        
    }
}
