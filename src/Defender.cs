/*
 * Plays a fielder's idle clip at normal speed, starting 40% into it, and on Start turns the object
 * toward the hitter's transform.
 */
using UnityEngine;

public class Defender : MonoBehaviour
{
    [SerializeField] private Animator _animator;

    public void OnIdle()
    {
        _animator.SetFloat("Speed", 1f);
        _animator.Play("Idle_Stance_1", -1, 0.4f);
    }

    // 타자 보게 하기

    public void LookAtHitter()
    {
        transform.LookAt(CoreResourceManager.Instance.Hitter.transform);
    }

    void Start()
    {
        OnIdle();
        LookAtHitter();
    }

    void Update()
    {
        
    }
}
