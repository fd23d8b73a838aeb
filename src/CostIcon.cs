/*
 * One cost pip that pops in by playing its scale and alpha tweens together with a shared delay.
 * Awake disables both tweens, so nothing plays until PlayTween is called.
 */
using UnityEngine;

public class CostIcon : MonoBehaviour
{
    [SerializeField]
    private TweenScale _ts;
    [SerializeField]
    private TweenAlpha _ta;

    private void Awake()
    {
        _ts.enabled = false;
        _ta.enabled = false;
    }

    public void PlayTween(float delay)
    {
        gameObject.SetActive(true);
        _ts.delay = delay;
        _ts.ResetToBeginning();
        _ts.enabled = true;
        _ts.PlayForward();

        _ta.delay = delay;
        _ta.ResetToBeginning();
        _ta.enabled = true;
        _ta.PlayForward();
    }

    void Start () {
		
	}
	
	void Update () {
		
	}
}
