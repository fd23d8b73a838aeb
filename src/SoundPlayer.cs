/*
 * Plays short sound effects through a pool of AudioSourceSlots, picking slots round-robin so
 * several effects can overlap. Effects are loaded by name from Resources, either given directly or
 * looked up from the SOUND enum in the sounds table. Playback is refused when the "sound_on"
 * preference is off or SetDisabled(true) was called. On request, it is also refused when the same
 * clip is already playing. Fades and StopAllSound act on the pooled slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundPlayer : MonoBehaviour
{
    public enum SOUND
    {
        SELECT_CARD,
        SHOW_POPUP,
        CLOSE,
        BOX_OPEN,
        PLAYBALL,
        HIT_SHORT,
        HIT_LONG,
        BUNT,
        HOMERUN,
        RUN,
        CATCH_CATCHER,
        CATCH_FIELDER,
        TITLE_START,
        MATCH_START,
        GAME_FINISH,
        CARD_APPEAR,
        CARD_UPGRADE,
        CARD_DRAW,
        CARD_DECIDE,
        INNING_CHANGE,
        TIMER_ALERT,
        HOMERUN_CELEBRATION,
        NARRATION_BALL,
        NARRATION_BASEONBALL,
        NARRATION_STRIKE,
        NARRATION_STRIKEOUT,
    }

    /// <summary>
    /// Indexed by (int)SOUND, so entries must stay in the enum's order, one per member: 26 of each.
    /// </summary>
    private string[] sounds = { "select", "popup", 
                                "close", "MFX_007", "playball",
                                "SFX_003", "SFX_004", "SFX_005", "SFX_006", "select",
                                "SFX_008", "SFX_009", "MFX_004", "MFX_002", 
                                "MFX_003", "MFX_008", "SFX_016", "SFX_012", 
                                "SFX_013", "SFX_014", "SFX_015", "MFX_006",
                                "Ball", "BaseonBall", "Strike", "StrikeOut" };

    #region Source
    [SerializeField] private List<AudioSource> _listAudioSource = new List<AudioSource>();
    #endregion

    [SerializeField] float SoundVolume;
    [SerializeField] List<AudioSourceSlot> _listAudioSlot = new List<AudioSourceSlot>();

    private static SoundPlayer _instance;
    public static SoundPlayer Instance
    {
        get
        {
            return _instance;
        }
    }

    private float _defaultVolume = 1f;
    /// <summary>
    /// Starts at -1 so the first effect uses slot 0, and the fade methods can tell that nothing has
    /// played yet.
    /// </summary>
    private int _idxList = -1;
    private bool _isDisable = false;

    /// <summary>
    /// The first instance becomes the singleton kept across scene loads; a later copy destroys its
    /// own GameObject.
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

        // Every slot takes this volume as its default, which the slot's Play and PlayDelayed
        // restore before each effect.
        SetVolume(SoundVolume);

        DontDestroyOnLoad(gameObject);
    }

    public void SetVolume(float volume)
    {
        if (_listAudioSlot == null)
        {
            return;
        }
        if (_listAudioSlot.Count == 0)
        {
            return;
        }
        for (int i = 0; i < _listAudioSlot.Count; i++)
        {
            _listAudioSlot[i].SetInfo(volume);
        }
    }

    public void SetDisabled(bool disabled)
    {
        _isDisable = disabled;
    }

    public void Play(string fileName, float WaitTime = 0, float pitch = 1, bool notDuplicated = false)
    {
        // The preference is read on every call, so toggling it takes effect at once.
        if (PlayerPrefManager.Instance.GetBoolForKey("sound_on") == false)
        {
            return;
        }
        else
        {
            if (_isDisable)
            {
                return;
            }

            // This check runs only when notDuplicated is set; otherwise the same effect may
            // overlap itself.
            if (notDuplicated == true && IsPlayingSameEff(fileName) == true)
            {
                return;
            }

            Object obj = Resources.Load(fileName);
            if (obj != null)
            {
                // Cycle through the pool: with three slots the index goes 0, 1, 2, 0, and the
                // fourth effect stops and replaces whatever slot 0 was playing.
                _idxList = (_idxList + 1 == _listAudioSlot.Count) ? 0 : _idxList + 1;
                _listAudioSlot[_idxList].AudioSource.pitch = pitch;
                // The pitch stays on the slot until a later effect there sets it again.
                _listAudioSlot[_idxList].AudioSource.clip = obj as AudioClip;

                _listAudioSlot[_idxList].AudioSource.volume = 1f;
                // A positive WaitTime schedules the start instead of playing now.
                if (WaitTime <= 0)
                {
                    _listAudioSlot[_idxList].Play();
                }
                else
                {
                    _listAudioSlot[_idxList].PlayDelayed(WaitTime);
                }
            }
        }
    }

    public void Play(SOUND sound, float WaitTime = 0, float pitch = 1, bool notDuplicated = false)
    {
        if (PlayerPrefManager.Instance.GetBoolForKey("sound_on") == false)
        {
            return;
        }
        else
        {
            if (_isDisable)
            {
                return;
            }

            // The enum is turned into a name through the sounds table, then handled as in the
            // string overload.
            if (notDuplicated == true && IsPlayingSameEff(sounds[(int)sound]) == true)
            {
                return;
            }

            Object obj = Resources.Load(sounds[(int)sound]);
            if (obj != null)
            {
                _idxList = (_idxList + 1 == _listAudioSlot.Count) ? 0 : _idxList + 1;
                _listAudioSlot[_idxList].AudioSource.pitch = pitch;
                _listAudioSlot[_idxList].AudioSource.clip = obj as AudioClip;

                _listAudioSlot[_idxList].AudioSource.volume = 1f;

                if (WaitTime <= 0)
                {
                    _listAudioSlot[_idxList].Play();
                }
                else
                {
                    _listAudioSlot[_idxList].PlayDelayed(WaitTime);
                }
            }
        }
    }

    /// <summary>
    /// Compares each slot's clip name with the requested name and skips slots with no clip; only
    /// slots still playing count.
    /// </summary>
    private bool IsPlayingSameEff(string fileName)
    {
        for (int i = 0; i < _listAudioSlot.Count; i++)
        {
            if (_listAudioSlot[i].AudioSource.clip == null)
            {
                continue;
            }
            if (_listAudioSlot[i].AudioSource.clip.name == fileName && _listAudioSlot[i].AudioSource.isPlaying == true)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the slot last played; before any Play there is none, and nothing fades.
    /// </summary>
    public void PlayFadeOut(float fadeStartTime, float fadeApplyTime, string fileName, float WaitTime = 0, float pitch = 1)
    {
        if (_idxList < 0)
        {
            return;
        }
        AudioSourceSlot slot = _listAudioSlot[_idxList];
        StartCoroutine(slot.AudioFade.FadeOut(slot.AudioSource, fadeStartTime, fadeApplyTime));
    }

    /// <summary>
    /// Raises the last-used slot from silence back to its volume; guarded like PlayFadeOut.
    /// </summary>
    public void PlayFadeIn(float fadeStartTime, float fadeApplyTime, string fileName, float WaitTime = 0, float pitch = 1)
    {
        if (_idxList < 0)
        {
            return;
        }
        AudioSourceSlot slot = _listAudioSlot[_idxList];
        StartCoroutine(slot.AudioFade.FadeIn(slot.AudioSource, fadeStartTime, fadeApplyTime));
    }

    /// <summary>
    /// stop all sound objects in sound pool
    /// </summary>
    public void StopAllSound()
    {
        for (int i = 0; i < _listAudioSlot.Count; i++)
        {
            _listAudioSlot[i].AudioSource.Stop();
        }
    }
}
