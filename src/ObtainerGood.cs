/*
 * Moves an object in two tweened phases. Init caches every TweenPosition on the object, disables
 * them all and places the object at the start point. OnSpread then plays the tweens in the SPREAD
 * group towards a random nearby local position. OnCollect plays the COLLECT-group tweens in world
 * space to the end point. Init must run before either phase, because both phases read the cached
 * tween array and the stored points.
 */
using UnityEngine;

public class ObtainerGood : MonoBehaviour
{
    /// <summary>
    /// These values are compared with each tween's tweenGroup number, so SPREAD means group 0 and
    /// COLLECT means group 1.
    /// </summary>
    public enum TWEEN_TYPE
    {
        SPREAD,
        COLLECT,
    }

    private TweenPosition[] _tweenPositions;

    private GameObject _goStartPoint;
    private GameObject _goEndPoint;

    private float _maxSpreadRange;

    public void Init(GameObject goStartPoint, GameObject goEndPoint, float maxSpreadRange)
    {
        _tweenPositions = gameObject.GetComponents<TweenPosition>();

        foreach (var tween in _tweenPositions)
        {
            // Disabling the tweens here keeps any of them from running on its own before a phase
            // configures and starts it.
            tween.enabled = false;
        }

        _goStartPoint = goStartPoint;
        _goEndPoint = goEndPoint;
        _maxSpreadRange = maxSpreadRange;

        transform.position = _goStartPoint.transform.position;
    }

    public void OnSpread(float spreadTime)
    {
        foreach (TweenPosition tween in _tweenPositions)
        {
            if (tween.tweenGroup == (int)TWEEN_TYPE.SPREAD)
            {
                tween.from = transform.localPosition;
                // Offsets x and y independently within plus or minus the range and keeps z. For
                // example, a range of 50 from (0,0) ends somewhere inside the 100 by 100 square
                // centred there.
                tween.to = new Vector3(transform.localPosition.x + Random.Range(-_maxSpreadRange, _maxSpreadRange), transform.localPosition.y + Random.Range(-_maxSpreadRange, _maxSpreadRange), transform.localPosition.z);

                tween.duration = spreadTime;

                // Rewinding before enabling makes each play start from the freshly set from value,
                // even if the tween played before.
                tween.ResetToBeginning();

                tween.enabled = true;
                tween.PlayForward();
            }
        }
    }

    public void OnCollect(float collectTime)
    {
        foreach (TweenPosition tween in _tweenPositions)
        {
            if (tween.tweenGroup == (int)TWEEN_TYPE.COLLECT)
            {
                // World space is needed because from and to come from transform.position here,
                // while the spread phase works with localPosition.
                tween.worldSpace = true;
                tween.from = transform.position;
                tween.to = _goEndPoint.transform.position;

                tween.duration = collectTime;

                tween.ResetToBeginning();

                tween.enabled = true;
                tween.PlayForward();
            }
        }
    }

    // Use this for initialization
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
