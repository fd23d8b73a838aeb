/*
 * Plays background music through a ring of AudioSourceSlots, loading clips by name from Resources.
 * Each successful SetBGM moves to the next slot, so the new track starts while the previous one is
 * either stopped or left playing. The on/off choice is stored in PlayerPrefManager under
 * "music_on" and gates every new track. Fades act on the slot most recently advanced to.
 */
using UnityEngine;
using System.Collections.Generic;

public class BGMPlayer : MonoBehaviour
{
    public const string MUSIC_BGM_LOBBY = "BGM_001";
    public const string MUSIC_BGM_PLAY = "BGM_002";

    [SerializeField] private float BGMVolume;

    [SerializeField] private List<AudioSourceSlot> _listAudioSlot = new List<AudioSourceSlot>();

    private string _lastMusic;
    private bool _isMusicEnabled;
    private int _idxList = 0;
    private string _lastMusicName;

    private static BGMPlayer _instance;

    public static BGMPlayer Instance
    {
        get
        {
            return _instance;
        }
    }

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

        SetMusicVolume(BGMVolume);

        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetMusicVolume(float volume)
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

    public void SetEnable(bool isEnable)
    {
        if (PlayerPrefManager.Instance.GetBoolForKey("music_on") == isEnable)
        {
            return;
        }

        // The preference is saved before SetBGM, because SetBGM re-reads it through IsAvailableBGM
        // and would refuse while it still says off.
        PlayerPrefManager.Instance.SetBoolForKey("music_on", isEnable);
        if (isEnable == false)
        {
            StopBGM();
        }
        else
        {
            SetBGM(MUSIC_BGM_LOBBY);
        }
    }

    public bool IsAvailableBGM(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return false;
        }
        // A request for the track already playing on the current slot is refused, so that track
        // does not restart.
        if (_lastMusicName == fileName && _listAudioSlot[_idxList].AudioSource.isPlaying == true)
        {
            return false;
        }
        if (PlayerPrefManager.Instance.GetBoolForKey("music_on") == false)
        {
            return false;
        }
        return true;
    }

    public void SetBGM(string fileName, float WaitTime = 0, bool stopPreBGM = true)
    {
        if (this.IsAvailableBGM(fileName) == false)
        {
            return;
        }

        Object obj = Resources.Load(fileName);
        // The name is recorded even when loading fails, so in that case nothing plays but the
        // repeat check still compares against it.
        _lastMusicName = fileName;
        if (obj)
        {
            int preIdx = _idxList;
            // Advance cyclically: with two slots the index goes 0, 1, 0, 1, so the first track
            // plays on slot 1.
            _idxList = (_idxList + 1 == _listAudioSlot.Count) ? 0 : _idxList + 1;

            _listAudioSlot[_idxList].AudioSource.clip = obj as AudioClip;
            if (WaitTime <= 0)
            {
                _listAudioSlot[_idxList].Play();
            }
            else
            {
                _listAudioSlot[_idxList].PlayDelayed(WaitTime);
            }
            if (stopPreBGM)
            {
                _listAudioSlot[preIdx].AudioSource.Stop();
            }
        }
    }

    public void StopBGM()
    {
        for (int i = 0; i < _listAudioSlot.Count; i++)
        {
            _listAudioSlot[i].AudioSource.Stop();
        }
    }

    /// <summary>
    /// Fades the slot most recently chosen by SetBGM; the coroutine runs on this component.
    /// </summary>
    public void PlayFadeOut(float fadeStartTime, float fadeApplyTime, string fileName = null, float WaitTime = 0, float pitch = 1)
    {
        AudioSourceSlot slot = _listAudioSlot[_idxList];
        StartCoroutine(slot.AudioFade.FadeOut(slot.AudioSource, fadeStartTime, fadeApplyTime));
    }

    public void PlayFadeIn(float fadeStartTime, float fadeApplyTime, string fileName = null, float WaitTime = 0, float pitch = 1)
    {
        AudioSourceSlot slot = _listAudioSlot[_idxList];
        StartCoroutine(slot.AudioFade.FadeIn(slot.AudioSource, fadeStartTime, fadeApplyTime));
    }
}
