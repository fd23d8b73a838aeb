/*
 * Coroutines that ramp an AudioSource's volume down to silence and stop it, or up from silence to
 * its starting level, one Time.deltaTime-scaled step per frame. A flag set by the owning slot ends
 * a running FadeOut without stopping the newly started clip.
 */
using System.Collections;
using UnityEngine;

public class AudioFade
{
    private bool _isChangedAudio;

    public bool IsChangedAudio
    {
        set
        {
            _isChangedAudio = value;
        }
    }

    public IEnumerator FadeOut(AudioSource audio, float fadeStartTime, float fadeApplyTime)
    {
        float startVolume = audio.volume;
        _isChangedAudio = false;
        // A non-positive duration becomes the playback time elapsed since fadeStartTime; a start
        // time already passed becomes 0, so the fade begins at once.
        fadeApplyTime = fadeApplyTime <= 0 ? audio.time - fadeStartTime : fadeApplyTime;
        fadeStartTime = fadeStartTime < audio.time ? 0 : fadeStartTime;

        while (audio.volume > 0)
        {
            if (audio.time > fadeStartTime)
            {
                // Each frame removes startVolume × deltaTime / fadeApplyTime: with volume 1 and 2
                // s at 60 fps that is about 0.0083 per frame, reaching 0 after about 120 frames.
                audio.volume -= startVolume * Time.deltaTime / fadeApplyTime;
            }
            if (_isChangedAudio)
            {
                break;
            }
            yield return null;
        }
        if (!_isChangedAudio)
        {
            audio.Stop();
        }
        audio.volume = startVolume;
        _isChangedAudio = false;
    }

    public IEnumerator FadeIn(AudioSource audio, float fadeStartTime, float fadeApplyTime)
    {
        float startVolume = audio.volume;
        fadeApplyTime = fadeApplyTime <= 0 ? audio.time - fadeStartTime : fadeApplyTime;
        audio.volume = 0;

        while (audio.volume < startVolume)
        {
            if (audio.time > fadeStartTime)
            {
                audio.volume += startVolume * Time.deltaTime / fadeApplyTime;
            }
            yield return null;
        }
        audio.volume = startVolume;
    }
}
