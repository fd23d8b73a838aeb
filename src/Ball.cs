/*
 * Moves a hit ball along a curve supplied by GamePlayManager's CurveManager and enlarges it as it
 * travels toward negative z. Init hides the ball and freezes its body. OnHit resets the curve,
 * spins the ball and starts the motion. Update then runs MoveBall while the ball is moving and
 * SetScale while it is hit, and MoveBall clears both flags once progress passes 1.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    [SerializeField]
    private Rigidbody _rigidBody;

    [SerializeField]
    private float _ballSpeed;
    [SerializeField]
    private float _ballVelocity;

    [SerializeField]
    private float _scaleFactor;

    private bool _isMoving;
    private float _progress;

    private bool _isHit;

    private Vector3 _initialScale;

    public void Init()
    {
        SetGravity(false);
        // Every position axis and rotation is frozen, so physics cannot shift or turn the hidden
        // ball.
        _rigidBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        gameObject.SetActive(false);
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public void OnHit(CurveManager.Curve_Type curveType)
    {
        GamePlayManager.Instance.CurveManager.ResetCurve(curveType);

        _ballSpeed = 200f;
        // Rotation is unfrozen so the torque below can spin the ball, while position stays frozen
        // and the transform set in MoveBall places it.
        _rigidBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;

        transform.rotation = Quaternion.identity;
        // Raised above Unity's default angular velocity cap so the large torques produce a visible
        // spin.
        _rigidBody.maxAngularVelocity = 100f;
        _rigidBody.AddTorque(transform.right * 10000, ForceMode.Force);
        _rigidBody.AddTorque(transform.up * 10000, ForceMode.Force);

        _progress = 0;
        _isMoving = true;
        _isHit = true;
        SetActive(true);
    }

    public void OnThrown()
    {

    }

    public void MoveBall()
    {
        // With a _ballSpeed of 200, progress grows by 2 per second, so at 60 fps it rises about
        // 0.033 per frame and reaches 1 after roughly 30 frames.
        _progress = _progress + Time.deltaTime * _ballSpeed / 100f;

        transform.localPosition = GamePlayManager.Instance.CurveManager.GetPoint(_progress);

        SetVelocity();
        // The frame that pushes progress past 1 still places the ball at GetPoint with a value
        // above 1 before the motion stops.
        if (_progress > 1f)
        {
            _isMoving = false;
            _isHit = false;
            return;
        }
    }

    public void RollBall()
    {
    }

    public void SetGravity(bool useGravity)
    {
        _rigidBody.useGravity = useGravity;
    }

    public void SetVelocity()
    {
        _rigidBody.velocity = GamePlayManager.Instance.CurveManager.GetVelocity(_progress).normalized * _ballVelocity;
    }

    public void SetScale()
    {
        float dist = transform.position.z * -100;

        float scaleProgress = dist / _scaleFactor;

        // For example, with z at -0.5 and _scaleFactor at 25, dist is 50 and the factor is 2. Any
        // z of 0 or more gives a factor clamped to 1.
        scaleProgress = scaleProgress < 1 ? 1 : scaleProgress;

        transform.localScale = _initialScale * scaleProgress;
    }

    private void Awake()
    {
        SetGravity(false);

        // SetScale multiplies this stored scale rather than the current one, so growth does not
        // compound from frame to frame.
        _initialScale = transform.localScale;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (_isMoving)
            MoveBall();

        if (_isHit)
            SetScale();
    }
}
