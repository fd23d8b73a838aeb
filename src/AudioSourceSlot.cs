/*
 * Wraps the AudioSource on the same GameObject with a default volume and its own AudioFade, so
 * every playback starts from a stopped source at that volume.
 */
using UnityEngine;

public class AudioSourceSlot : MonoBehaviour
{
    private AudioSource _audioSource;
    private float _defaultVolume;
    private AudioFade _audioFade = new AudioFade();

    public AudioSource AudioSource
    {
        get
        {
            return _audioSource;
        }
    }
    public AudioFade AudioFade
    {
        get
        {
            return _audioFade;
        }
    }

    public void SetInfo(float defaultVolume)
    {
        _defaultVolume = defaultVolume;
    }

    public void Play()
    {
        SetPlay();
        _audioSource.volume = _defaultVolume;
        _audioSource.Play();
    }

    public void PlayDelayed(float waitTime)
    {
        SetPlay();
        _audioSource.PlayDelayed(waitTime);
    }

    void Awake()
    {
        _audioSource = gameObject.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Flags the fade so a running FadeOut ends without calling Stop on the new clip, then stops
    /// the source and resets its volume to the default.
    /// </summary>
    private void SetPlay()
    {
        _audioFade.IsChangedAudio = true;
        _audioSource.Stop();
        _audioSource.volume = _defaultVolume;
    }
}
