/*
 * Singleton that vibrates the handheld device, now or after a delay, as long as the "vibration_on"
 * preference in PlayerPrefManager is set. SetEnable and IsEnabled write and read that preference.
 */
using UnityEngine;
using System.Collections;

public class VibrationPlayer : MonoBehaviour
{
    private static VibrationPlayer _instance;
    public static VibrationPlayer Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// The first instance is kept across scene loads; a later copy destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetEnable(bool isEnable)
    {
        PlayerPrefManager.Instance.SetBoolForKey("vibration_on", isEnable);
    }

    public bool IsEnabled()
    {
        return PlayerPrefManager.Instance.GetBoolForKey("vibration_on");
    }

    public void SetVibration(float delayTime = 0)
    {
        // The preference is checked when the call is made, so turning it off during a delay does
        // not cancel a pending vibration.
        if (!PlayerPrefManager.Instance.GetBoolForKey("vibration_on"))
        {
            return;
        }

        if (delayTime <= 0)
        {
            Handheld.Vibrate();
        }
        else
        {
            StartCoroutine(WaitVibration(delayTime));
        }
    }

    /// <summary>
    /// Waits delayTime seconds of scaled game time before vibrating, so a time scale of zero holds
    /// the vibration back.
    /// </summary>
    public IEnumerator WaitVibration(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        Handheld.Vibrate();
    }

    public void Vibrate()
    {
    }

    public void HapticImpactLight()
    {
    }

    public void HapticImpactMedium()
    {
    }

    public void HapticImpactHeavy()
    {
    }

    public void HapticSelection()
    {
    }

    public void HapticNotiError()
    {
    }

    public void HapticNotiWarning()
    {
    }

    public void HapticNotiSuccess()
    {
    }
}
