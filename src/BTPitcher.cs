/*
 * Drives the pitcher's sprite character through a Behavior Designer tree, using the same variable
 * binding and one-frame-delayed idle as the other players. OnPitch and OnPickOff each write their
 * own state into PitcherState, point the tree at the pitching sprite and enable the tree.
 * OnSequenceFinished copies the idle sprite name back, returns to idle and disables the tree.
 * GoRightHand exposes a hand object to other scripts.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;

public class BTPitcher : BTPlayer
{
    public enum State
    {
        IDLE = 0,
        /// <summary>
        /// PICK_OFF reuses the pitching sprite object, so the tree can tell it apart from PITCH
        /// only by the PitcherState value.
        /// </summary>
        PITCH,
        PICK_OFF,
    }

    [SerializeField] private GameObject _goRightHand;

    [SerializeField] private GameObject _goIdle;
    [SerializeField] private GameObject _goPitching;
    [SerializeField] private string _strAnimationName;

    private SharedInt _pitcherState;
    private SharedGameObject _goAnimationSprite;

    public GameObject GoRightHand
    {
        get { return _goRightHand; }
    }

    // Method
    public IEnumerator SetIdle()
    {
        yield return null;

        OnIdle();

    }

    public void OnIdle()
    {
        _pitcherState.Value = (int)State.IDLE;

        _goIdle.SetActive(true);
        _goPitching.SetActive(false);

    }

    public void OnPitch()
    {
        _pitcherState.Value = (int)State.PITCH;
        _goAnimationSprite.Value = _goPitching;

        _goIdle.SetActive(false);
        _goPitching.SetActive(true);

        _bt.EnableBehavior();
    }

    public void OnPickOff()
    {
        _pitcherState.Value = (int)State.PICK_OFF;
        _goAnimationSprite.Value = _goPitching;

        _goIdle.SetActive(false);
        _goPitching.SetActive(true);

        _bt.EnableBehavior();
    }

    public void ThrowBall()
    {
    }

    public override void OnSequenceFinished()
    {
        // Leaves the pitching object holding the idle sprite name before it is hidden.
        string spriteName = _goIdle.GetComponent<CustomizeUISprite>().spriteName;
        _goPitching.GetComponent<CustomizeUISprite>().spriteName = spriteName;

        OnIdle();

        // Unlike the catcher and hitter, finishing here shows no result and moves no runners.
        _bt.DisableBehavior();

    }

    // Life Cycle
    void Awake()
    {
        _bt = gameObject.GetComponent<BehaviorTree>();
        _bt.DisableBehavior();

        _pitcherState = _bt.GetVariable("PitcherState") as SharedInt;
        _goAnimationSprite = _bt.GetVariable("GoAnimationSprite") as SharedGameObject;

        SharedString animationPrefix = _bt.GetVariable("AnimationPrefix") as SharedString;
        animationPrefix.Value = _strAnimationName;


    }

    void Start()
    {
        StartCoroutine(SetIdle());
    }

}
