/*
 * Drives a sprite-based base runner whose movement is left to a Behavior Designer tree.
 * OnRun(RunnerInfo) passes the current and destination bases to the tree as shared ints and
 * enables it. OnRun(int) and OnIdle switch the visible sprite animation. OnSequenceFinished
 * disables the tree, then hides or idles the runner, and scores a run that reached home.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;

public class NewRunner : MonoBehaviour
{
    public enum ANIM_TYPE
    {
        IDLE,
        RUN_B2,
        RUN_B1,
        RUN_B3,
        RUN_HOME,
    }

    [SerializeField] private BehaviorTree _bt;

    [SerializeField] private ANIM_TYPE _animType;

    private RunnerInfo _runnerInfo;

    public RunnerInfo RunnerInfo
    {
        get
        {
            return _runnerInfo;
        }
    }

    /// <summary>
    /// Target base of the latest run; cleared to NONE when the runner is out at the end of a
    /// sequence.
    /// </summary>
    private BaseType _finalDestinationBase;
    public BaseType FinalDestinationBase
    {
        get
        {
            return _finalDestinationBase;
        }
        set
        {
            _finalDestinationBase = value;
        }
    }

    [SerializeField] List<CustomizeUISpriteAnimation> _listSprAnim = new List<CustomizeUISpriteAnimation>();

    /// <summary>
    /// Places the runner at home plate and shows it only when it occupies a base.
    /// </summary>
    public void SetInfo(RunnerInfo runnerInfo)
    {
        _runnerInfo = runnerInfo;
        gameObject.SetActive(_runnerInfo.CurrentBase != BaseType.NONE);
        transform.position = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.HOME_BASE).transform.position;
    }

    public void OnRun(RunnerInfo newRunnerInfo)
    {
        _runnerInfo = newRunnerInfo;

        // An out with no destination is hidden at once, and the tree is never started.
        if (_runnerInfo.IsOut && _runnerInfo.DestinationBase == BaseType.NONE)
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            // Otherwise the runner shows unless it has neither a base nor a destination.
            gameObject.SetActive(!(_runnerInfo.CurrentBase == BaseType.NONE && _runnerInfo.DestinationBase == BaseType.NONE));
        }

        _finalDestinationBase = _runnerInfo.DestinationBase;

        // The tree reads these as ints, so the BaseType values are cast; the names passed to
        // GetVariable must match the tree's variables.
        var currentBase = _bt.GetVariable("CurrentBase") as SharedInt;
		currentBase.Value = (int)_runnerInfo.CurrentBase;

        var destinationBase = _bt.GetVariable("DestinationBase") as SharedInt;
		destinationBase.Value = (int)_runnerInfo.DestinationBase;

        SetCurrentBase(_runnerInfo.CurrentBase);
        // The tree is enabled only after its variables are set, so it reads this run's bases.
        _bt.EnableBehavior();
    }

    public void OnIdle()
    {
        _animType = ANIM_TYPE.IDLE;
        PlayAnim();
    }

    public void OnRun(int direction)
    {
        // Direction codes other than the four listed keep the previous animation type.
        switch (direction)
        {
            case 1: // 2
                _animType = ANIM_TYPE.RUN_B2;
                break;
            case 3: // 1
                _animType = ANIM_TYPE.RUN_B1;
                break;
            case 7: // 3
                _animType = ANIM_TYPE.RUN_B3;
                break;
            case 9: // HOME
                _animType = ANIM_TYPE.RUN_HOME;
                break;
        }
        PlayAnim();
    }

    /// <summary>
    /// _listSprAnim is indexed by ANIM_TYPE, so its order must be IDLE, RUN_B2, RUN_B1, RUN_B3,
    /// RUN_HOME.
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

    public void SetCurrentBase(BaseType currentBase)
    {
        GameObject targetObject = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.HOME_BASE);
        if (currentBase == BaseType.B1)
        {
            targetObject = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.FIRST_BASE);
        }
        else if (currentBase == BaseType.B2)
        {
            targetObject = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.SECOND_BASE);
        }
        else if (currentBase == BaseType.B3)
        {
            targetObject = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.THIRD_BASE);
        }
        else if (currentBase == BaseType.NONE || currentBase == BaseType.HOME)
        {
            targetObject = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.HOME_BASE);
        }
    }

    public void OnSequenceFinished()
    {
        _bt.DisableBehavior();

        if (_runnerInfo.IsOut)
        {
            _finalDestinationBase = BaseType.NONE;
            gameObject.SetActive(false);
        }
        else
        {
            OnIdle();
            // The runner stays visible only if it did not reach home and still has a base.
            gameObject.SetActive(!(_runnerInfo.DestinationBase == BaseType.HOME || (_runnerInfo.CurrentBase == BaseType.NONE && _runnerInfo.DestinationBase == BaseType.NONE)));
            if (GamePlayManager.Instance)
            {
                if (_runnerInfo.DestinationBase == BaseType.HOME)
                {
                    // The run counts only when the play did not also end the game, switch sides or
                    // change the inning.
                    if (GamePlayManager.Instance != null && !GamePlayManager.Instance.PlayResultMsg.IsGameEnd && !GamePlayManager.Instance.PlayResultMsg.IsOffensiveDefensiveChange && !GamePlayManager.Instance.PlayResultMsg.IsInningChange)
                    {
                        GamePlayManager.Instance.UIMainGame.AddScore();
                    }
                }
            }
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
