/*
 * Animates a 3D pitcher with an Animator: idle facing the batter, a pitch toward the batter, or a
 * pick-off throw toward first base. The two throws reset the matching curve in GamePlayManager's
 * CurveManager. During the IK pass the look-at target follows the same choice as the body's
 * facing.
 */
using UnityEngine;

public class Pitcher : MonoBehaviour
{
    public enum State
    {
        IDLE,
        PITCH,
        PICK_OFF,
    }

    private State _state;

    [SerializeField] private Animator _animator;

    [SerializeField] private GameObject _goRightHand;
    public GameObject GoRightHand
    {
        get
        {
            return _goRightHand;
        }
    }

    // Use this for initialization
    void Start()
    {
        OnIdle();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnIdle()
    {
        _state = State.IDLE;
        transform.LookAt(CoreResourceManager.Instance.Hitter.transform);
        // Idle runs at normal speed from 40% of its length; the throws below run at 4.5× speed
        // from 10%.
        _animator.SetFloat("Speed", 1f);
        _animator.Play("Idle", -1, 0.4f);
    }

    public void OnPitch()
    {
        _state = State.PITCH;
        transform.LookAt(CoreResourceManager.Instance.Hitter.transform);
        _animator.SetFloat("Speed", 4.5f);
        _animator.Play("Pitcher", -1, 0.1f);

        GamePlayManager.Instance.CurveManager.ResetCurve(CurveManager.Curve_Type.PITCH_FAST);
    }

    public void OnPickOff()
    {
        _state = State.PICK_OFF;
        transform.LookAt(CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.FIRST_BASE).transform);
        _animator.SetFloat("Speed", 4.5f);
        _animator.Play("Pitcher", -1, 0.1f);

        GamePlayManager.Instance.CurveManager.ResetCurve(CurveManager.Curve_Type.PITCH_TO_B1);
    }

    public void ThrowBall()
    {
    }

    /// <summary>
    /// Unity calls this during the IK pass each frame. The look-at target is first base only during
    /// a pick-off and the batter otherwise.
    /// </summary>
    void OnAnimatorIK()
    {
        if (_state == State.PICK_OFF)
        {
            _animator.SetLookAtWeight(1);
            _animator.SetLookAtPosition(CoreResourceManager.Instance.Ground.GetBase(Ground.BasePosition.FIRST_BASE).transform.position);
        }
        else
        {
            _animator.SetLookAtWeight(1);
            _animator.SetLookAtPosition(CoreResourceManager.Instance.Hitter.transform.position);
        }
    }
}
