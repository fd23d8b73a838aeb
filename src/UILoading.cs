/*
 * Shows a rotating loading tip and loads the game or replay scene in the background. Start picks
 * the scene from GlobalData.IsLive. The load holds at 90% with activation off, while Update fills
 * the bar over two seconds and then lets the scene activate.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UILoading : MonoBehaviour
{
    [SerializeField]
    private UITexture _texTutorial;
    [SerializeField]
    private AceLabelChangerParser _lcpTutorial;
    [SerializeField]
    private UIProgressBar _progressBar;

    private bool _isDone;
    private float _timePassed;

    AsyncOperation _asyncOperation;

    const int TUTORIAL_COUNT = 5;

    public void SetTutorial()
    {
        // Cycles through 5 tips: a stored index of 0 shows tutorial_01, and the next index is
        // saved; a stored 5 wraps to 0.
        int index = PlayerPrefManager.Instance.GetIntForKey("loading_tutorial_index");
        if (index >= TUTORIAL_COUNT)
        {
            index = 0;
        }

        _texTutorial.mainTexture = Resources.Load("tutorial_" + string.Format("{0:00}", index + 1)) as Texture;
        _lcpTutorial.SetLabel(index);

        index++;

        PlayerPrefManager.Instance.SetIntForKey("loading_tutorial_index", index);
    }

    // use this for initialization
    void Start()
    {
        SetTutorial();

        LevelManager.SCENE level = GlobalData.Instance.IsLive ? LevelManager.SCENE.GAME
                                                              : LevelManager.SCENE.REPLAY;

        // StartCoroutine runs StartLoad up to its first yield at once, so _asyncOperation is set
        // before the first Update reads it.
        StartCoroutine(StartLoad((int)level));
    }

    // Update is called once per frame
    void Update()
    {
        _timePassed += Time.deltaTime;
        // Time-based fill, e.g. 1 second gives 0.5; this overwrites the value StartLoad sets from
        // load progress.
        _progressBar.value = _timePassed / 2f;

        if (_timePassed >= 2f)
        {
            // Activation is allowed after two seconds; the scene switches once loading reaches its
            // 90% hold point.
            _asyncOperation.allowSceneActivation = true;
        }
    }

    public IEnumerator StartLoad(int index)
    {
        _asyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(index);
        _asyncOperation.allowSceneActivation = false;

        if (!_isDone)
        {
            _isDone = true;

            // With activation off, progress stops at 0.9, so the loop ends there rather than at 1.
            while (_asyncOperation.progress < 0.9f)
            {
                _progressBar.value = _asyncOperation.progress;
                yield return true;
            }
        }
    }
}
