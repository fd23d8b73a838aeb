/*
 * Drives the catcher's sprite character through a Behavior Designer tree. Awake fetches the tree,
 * disables it and binds its shared variables, and Start waits one frame before showing the idle
 * pose. OnCatch writes the CATCH state and the catching sprite object into the tree's variables,
 * swaps the visible pose and enables the tree. When the tree reports completion through
 * OnSequenceFinished, the pose returns to idle and the tree is disabled. The final result is then
 * shown, every runner is moved, and the hitter is shown or hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;

public class BTCatcher : BTPlayer
{
    /// <summary>
    /// These values are written as ints into the tree's CatcherState variable, so their numbers
    /// must match what the tree compares against.
    /// </summary>
    public enum State
    {
        IDLE = 0,
        CATCH,
    }

    [SerializeField] private GameObject _goIdle;
    [SerializeField] private GameObject _goCatching;
    [SerializeField] private string _strAnimationName;

    private SharedInt _catcherState;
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
        // Resumes on the next frame, so the idle pose is applied only after the first frame's
        // Start calls have run.
        yield return null;

        OnIdle();
    }

    public void OnIdle()
    {
        _catcherState.Value = (int)State.IDLE;

        _goIdle.SetActive(true);
        _goCatching.SetActive(false);
    }

    public void OnCatch()
    {
        _catcherState.Value = (int)State.CATCH;
        _goAnimationSprite.Value = _goCatching;

        _goIdle.SetActive(false);
        _goCatching.SetActive(true);

        _bt.EnableBehavior();
    }

    public override void OnSequenceFinished()
    {
        // Copies the idle sprite name onto the catching object before it is hidden, so both
        // objects hold the same sprite name.
        string spriteName = _goIdle.GetComponent<CustomizeUISprite>().spriteName;
        _goCatching.GetComponent<CustomizeUISprite>().spriteName = spriteName;

        OnIdle();

        _bt.DisableBehavior();

        OnFinishedCatch();

    }

    public void OnFinishedCatch()
    {
        // Show Result
        GamePlayManager.Instance.UIMainGame.ShowResultFinal();

        // Run Runner
        for (int i = 0; i < GamePlayManager.Instance.ListRunnerInfo.Count; ++i)
        {
            // Runner i is driven by info i, so ListRunner needs at least as many entries as
            // ListRunnerInfo.
            CoreResourceManager.Instance.ListRunner[i].OnRun(GamePlayManager.Instance.ListRunnerInfo[i]);
        }
        CoreResourceManager.Instance.Hitter.SetActive(CoreResourceManager.Instance.Hitter.IsHitterStay());

    }

    // Life Cycle
    void Awake()
    {
        _bt = gameObject.GetComponent<BehaviorTree>();
        _bt.DisableBehavior();

        _catcherState = _bt.GetVariable("CatcherState") as SharedInt;
        _goAnimationSprite = _bt.GetVariable("GoAnimationSprite") as SharedGameObject;

        SharedString animationPrefix = _bt.GetVariable("AnimationPrefix") as SharedString;
        animationPrefix.Value = _strAnimationName;

    }

    void Start()
    {
        StartCoroutine(SetIdle());
    }

}
