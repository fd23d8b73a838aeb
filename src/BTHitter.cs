/*
 * Drives the batter's sprite character through a Behavior Designer tree, in the same way as the
 * catcher. Awake binds the HitterState, sprite and animation-prefix variables to a disabled tree,
 * and Start waits one frame before showing the idle pose. OnBat writes the BAT state and the
 * hitting sprite into the tree and enables it. When the tree finishes, OnSequenceFinished restores
 * idle and disables the tree. OnFinishedBat then shows the final result, moves each runner, and
 * keeps or hides this hitter according to the pitching result.
 */
using System.Collections;
using BehaviorDesigner.Runtime;
using UnityEngine;

public class BTHitter : BTPlayer
{
    public enum State
    {
        IDLE = 0,
        BAT,
    }

    [SerializeField] private GameObject _goIdle;
    [SerializeField] private GameObject _goHitting;
    [SerializeField] private string _strAnimationName;

    private SharedInt _hitterState;
    private SharedGameObject _goAnimationSprite;


    // Method
    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);

        if (isActive)
        {
            OnIdle();
        }
    }

    public IEnumerator SetIdle()
    {
        yield return null;

        OnIdle();

    }

    public void OnIdle()
    {
        _hitterState.Value = (int)State.IDLE;

        _goIdle.SetActive(true);
        _goHitting.SetActive(false);

    }

    public void OnBat()
    {
        _hitterState.Value = (int)State.BAT;
        // The tree animates whichever object this variable holds, so it is pointed at the hitting
        // sprite before the tree starts.
        _goAnimationSprite.Value = _goHitting;

        _goIdle.SetActive(false);
        _goHitting.SetActive(true);

        _bt.EnableBehavior();
    }

    public override void OnSequenceFinished()
    {
        string spriteName = _goIdle.GetComponent<CustomizeUISprite>().spriteName;
        _goHitting.GetComponent<CustomizeUISprite>().spriteName = spriteName;

        OnIdle();

        // The tree is disabled before OnFinishedBat runs, so it is already off when the result is
        // shown and the runners start.
        _bt.DisableBehavior();

        OnFinishedBat();

    }

    public void OnFinishedBat()
    {
        // Show Result
        GamePlayManager.Instance.UIMainGame.ShowResultFinal();

        // Run Runner
        for (int i = 0; i < GamePlayManager.Instance.ListRunnerInfo.Count; ++i)
        {
            CoreResourceManager.Instance.ListRunner[i].OnRun(GamePlayManager.Instance.ListRunnerInfo[i]);
        }
        // SetActive(true) also calls OnIdle, so a hitter who stays is both shown and reset to
        // idle; false hides the whole object.
        SetActive(IsHitterStay());

    }

    public bool IsHitterStay()
    {
        PitchingResultType resultType = GamePlayManager.Instance.PlayResultMsg.PitchingResult;
        // Returns true only for the nine listed result types; any other PitchingResult makes
        // OnFinishedBat deactivate this hitter.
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
    void Awake()
    {
        _bt = gameObject.GetComponent<BehaviorTree>();
        _bt.DisableBehavior();

        _hitterState = _bt.GetVariable("HitterState") as SharedInt;
        _goAnimationSprite = _bt.GetVariable("GoAnimationSprite") as SharedGameObject;

        SharedString animationPrefix = _bt.GetVariable("AnimationPrefix") as SharedString;
        animationPrefix.Value = _strAnimationName;

    }

    void Start()
    {
        StartCoroutine(SetIdle());
    }

}
