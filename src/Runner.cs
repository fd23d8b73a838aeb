/*
 * Moves a 3D base runner from base to base with a TweenPosition, one base per leg. OnRun snaps the
 * runner to its current base and tweens it toward the next. OnFinishRunning either starts the
 * following leg or ends the run at the final base, reporting outs to GamePlayManager and hiding
 * runners who are out or who reach home. SetCurrentBase must run before SetDestinationBase,
 * because the tween starts from the stored current base.
 */
using UnityEngine;

public class Runner : MonoBehaviour
{
    public enum STATE
    {
        IDLE,
        BAT,
        RUN,
    }

    private STATE _state;

    [SerializeField] private Animator _animator;

    private BaseType _tempCurrentBase;
    private GameObject _goCurrentBase;

    private BaseType _tempDestinationBase;
    private BaseType _finalDestinationBase;
    private GameObject _goDestinationBase;

    [SerializeField] TweenPosition _tpDestination;

    private bool _isActive;
    public BaseType FinalDestinationBase
    {
        get
        {
            return _finalDestinationBase;
        }
    }
    public bool IsActive
    {
        get
        {
            return _isActive;
        }
    }

    private RunnerInfo _runnerInfo;

    void Awake()
    {
        // The tween is disabled at startup, so it moves nothing until SetDestinationBase plays it.
        _tpDestination.enabled = false;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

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
        // An out with no destination is reported with the base the runner left, and the runner is
        // hidden before any movement.
        if (newRunnerInfo.IsOut && newRunnerInfo.DestinationBase == BaseType.NONE)
        {
            GamePlayManager.Instance.OnRunnerOut(newRunnerInfo.CurrentBase);
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(!(newRunnerInfo.CurrentBase == BaseType.NONE && newRunnerInfo.DestinationBase == BaseType.NONE));
        }

        _tempCurrentBase = newRunnerInfo.CurrentBase;
        // Runs go one base per leg: the first leg ends at the BaseType value after the current
        // one, and OnFinishRunning adds legs until the leg's end meets the final base.
        _tempDestinationBase = _tempCurrentBase + 1;

        _finalDestinationBase = newRunnerInfo.DestinationBase;

        SetCurrentBase(_tempCurrentBase);

        // With no change of base, or with no destination, the runner just idles and no tween
        // starts.
        if (newRunnerInfo.CurrentBase != newRunnerInfo.DestinationBase && newRunnerInfo.DestinationBase != BaseType.NONE)
        {
            OnRun();
        }
        else
        {
            OnIdle();
            _runnerInfo = newRunnerInfo;
            return;
        }

        SetDestinationBase(_tempDestinationBase);

        _runnerInfo = newRunnerInfo;
    }

    public void SetCurrentBase(BaseType currentBase)
    {
        if (currentBase == BaseType.B1)
        {
            _goCurrentBase = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.FIRST_BASE);
        }
        else if (currentBase == BaseType.B2)
        {
            _goCurrentBase = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.SECOND_BASE);
        }
        else if (currentBase == BaseType.B3)
        {
            _goCurrentBase = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.THIRD_BASE);
        }
        else if (currentBase == BaseType.HOME || currentBase == BaseType.NONE)
        {
            _goCurrentBase = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.HOME_BASE);
        }

        // A base outside the listed cases keeps the previous target, and the runner snaps to that.
        this.transform.position = _goCurrentBase.transform.position;
    }

    public void SetDestinationBase(BaseType destinationBase)
    {
        // NONE starts no tween, leaving the runner where SetCurrentBase put it.
        if (destinationBase == BaseType.NONE)
        {
            return;
        }

        if (destinationBase == BaseType.B1)
        {
            _goDestinationBase = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.FIRST_BASE);
        }
        else if (destinationBase == BaseType.B2)
        {
            _goDestinationBase = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.SECOND_BASE);
        }
        else if (destinationBase == BaseType.B3)
        {
            _goDestinationBase = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.THIRD_BASE);
        }
        else if (destinationBase == BaseType.HOME)
        {
            _goDestinationBase = CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.HOME_BASE);
        }

        _tpDestination.from = _goCurrentBase.transform.position;
        _tpDestination.to = _goDestinationBase.transform.position;
        transform.LookAt(_goDestinationBase.transform);

        // Rewinding before enabling lets the same tween play again for every leg.
        _tpDestination.ResetToBeginning();
        _tpDestination.enabled = true;
        _tpDestination.PlayForward();
    }

    public void OnFinishRunning()
    {

        // Example: from current base c to final base c+3, legs end at c+1 and c+2 first, and this
        // test matches only at the end of the third leg.
        if (_tempDestinationBase == _finalDestinationBase)
        {
            if (_runnerInfo.IsOut)
            {
                GamePlayManager.Instance.OnRunnerOut(_finalDestinationBase);
                _finalDestinationBase = BaseType.NONE;

                gameObject.SetActive(false);
            }
            else
            {
                OnIdle();
                // A runner who is not out stays visible unless the destination was home.
                gameObject.SetActive(_runnerInfo.DestinationBase != BaseType.HOME);
            }
        }
        else
        {
            // Both ends advance one base, so the new leg starts where the last one ended.
            _tempCurrentBase += 1;
            _tempDestinationBase += 1;
            SetCurrentBase(_tempCurrentBase);
            SetDestinationBase(_tempDestinationBase);
        }
    }
    /// <summary>
    /// init action after running
    /// </summary>
    public void OnIdle()
    {
        transform.LookAt(CoreResourceManager.Instance.Hitter.transform);
        _state = STATE.IDLE;
        _animator.SetFloat("Speed", 1f);
        _animator.Play("Idle_Stance_1", -1, 0.4f);
    }

    public void OnRun()
    {
        _state = STATE.RUN;
        _animator.SetFloat("Speed", 1f);
        _animator.Play("Basic_Run_03", -1, 0.1f);
    }
}
