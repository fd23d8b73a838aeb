/*
 * Moves one base runner sprite using a Behavior Designer tree. SetInfo places the runner at its
 * current base and hides it when it has none. OnRun takes new runner info and either reports an
 * immediate out, or writes the current and destination bases into the tree, places the runner,
 * picks the running or idle sprite and enables the tree. When the tree finishes,
 * OnSequenceFinished reports a pending out or hides the runner once it has reached home.
 * _runnerInfo and _finalDestinationBase carry state from OnRun to OnSequenceFinished.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

public class BTRunner : BTPlayer
{
    [SerializeField] private GameObject _goIdle;
    [SerializeField] private GameObject _goRunner;
    [SerializeField] private string _strAnimationName;

    private RunnerInfo _runnerInfo;
    private BaseType _finalDestinationBase;

    // Method
    public void SetInfo(RunnerInfo runnerInfo)
    {
        _runnerInfo = runnerInfo;

        // A runner whose CurrentBase is NONE is hidden, though it is still positioned at home
        // below.
        gameObject.SetActive(_runnerInfo.CurrentBase != BaseType.NONE);

        // Set Position to Base

        SetCurrentBase(_runnerInfo.CurrentBase);

    }

    public void OnRun(RunnerInfo newRunnerInfo)
    {
        // An out runner with no destination is reported at its current base and hidden at once,
        // without starting the tree.
        if (newRunnerInfo.IsOut && newRunnerInfo.DestinationBase == BaseType.NONE)
        {
            GamePlayManager.Instance.OnRunnerOut(newRunnerInfo.CurrentBase);
            gameObject.SetActive(false);

            return;
        }

        // The runner is hidden only when both bases are NONE. For example, NONE to B1 is shown, as
        // a new batter-runner heading to first.
        gameObject.SetActive(!(newRunnerInfo.CurrentBase == BaseType.NONE && newRunnerInfo.DestinationBase == BaseType.NONE));

        // Kept so that OnSequenceFinished can report an out at the base the runner was heading
        // for; it is reset to NONE after that report.
        _finalDestinationBase = newRunnerInfo.DestinationBase;

        _runnerInfo = newRunnerInfo;

        SharedInt currentBase = _bt.GetVariable("CurrentBase") as SharedInt;
        SharedInt destinationBase = _bt.GetVariable("DestinationBase") as SharedInt;

        // The tree reads bases as ints, so BaseType values are cast before the tree is enabled.
        currentBase.Value = (int)newRunnerInfo.CurrentBase;
        destinationBase.Value = (int)newRunnerInfo.DestinationBase;

        // Set Position to Base
        SetCurrentBase(newRunnerInfo.CurrentBase);

        // For example, B1 to B2 shows the running sprite, while B2 to B2, or any move to NONE,
        // shows idle.
        if (newRunnerInfo.CurrentBase != newRunnerInfo.DestinationBase && newRunnerInfo.DestinationBase != BaseType.NONE)
        {
            OnRun();
        }
        else
        {
            OnIdle();
        }

        // The tree is enabled in both branches, even when the runner stays idle.
        _bt.EnableBehavior();
    }

    public void OnIdle()
    {
        _goIdle.SetActive(true);
        _goRunner.SetActive(false);

    }

    public void OnRun()
    {
        _goIdle.SetActive(false);
        _goRunner.SetActive(true);

    }

    public void SetCurrentBase(BaseType currentBase)
    {
        // HOME_BASE is the default, so any BaseType not matched below also places the runner at
        // home.
        GameObject goBase = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.HOME_BASE);

        if (currentBase == BaseType.B1)
        {
            goBase = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.FIRST_BASE);
        }
        else if (currentBase == BaseType.B2)
        {
            goBase = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.SECOND_BASE);
        }
        else if (currentBase == BaseType.B3)
        {
            goBase = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.THIRD_BASE);
        }
        else if (currentBase == BaseType.NONE || currentBase == BaseType.HOME)
        {
            goBase = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.HOME_BASE);
        }

        transform.position = goBase.transform.position;

    }

    public override void OnSequenceFinished()
    {
        _bt.DisableBehavior();

        if (_runnerInfo.IsOut)
        {
            GamePlayManager.Instance.OnRunnerOut(_finalDestinationBase);
            _finalDestinationBase = BaseType.NONE;
            gameObject.SetActive(false);

        }
        else
        {
            OnIdle();

            // Hidden after reaching HOME or when it has no base at all; otherwise it stays visible
            // in the idle pose.
            gameObject.SetActive(!(_runnerInfo.DestinationBase == BaseType.HOME || (_runnerInfo.CurrentBase == BaseType.NONE && _runnerInfo.DestinationBase == BaseType.NONE)));
        }
    }

    // Life Cycle
    void Awake()
    {
        _bt = gameObject.GetComponent<BehaviorTree>();
        _bt.DisableBehavior();

        SharedGameObject goAnimationSprite = _bt.GetVariable("GoAnimationSprite") as SharedGameObject;
        // The running sprite is the only object this tree animates, so it is bound once here
        // rather than on each run.
        goAnimationSprite.Value = _goRunner;

        SharedString animationPrefix = _bt.GetVariable("AnimationPrefix") as SharedString;
        animationPrefix.Value = _strAnimationName;

    }

    void Start()
    {

    }
}
