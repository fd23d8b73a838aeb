/*
 * Scene singleton that builds and holds the on-field players, ball and ground, under a shared
 * parent object. Start sets the stadium texture and the ground for the current side, then spawns
 * the players; SetPlayers can be called again to rebuild them. Which prefabs are "mine" and which
 * are "other" depends on whether GamePlayManager reports offense, and defaults to offense when
 * there is no GamePlayManager. Other code reads the players through the properties and GetFielder,
 * and ResetPlayerPosition returns them to their idle spots without rebuilding.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoreResourceManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the first instance; a later duplicate destroys its own GameObject. It is not
    /// kept across scene loads.
    /// </summary>
    private static CoreResourceManager _instance;

    private NewHitter _hitter;
    private NewPitcher _pitcher;
    private NewCatcher _catcher;
    private List<NewFielder> _listFielder = new List<NewFielder>();
    /// <summary>
    /// Ball, ground and parent are assigned in the Inspector, while hitter, pitcher, catcher,
    /// runners and fielders are created by SetPlayers.
    /// </summary>
    [SerializeField]
    private NewBall _ball;
    [SerializeField]
    private Ground _ground;
    private List<NewRunner> _listRunner = new List<NewRunner>();
    [SerializeField]
    private GameObject _goObjectParent;

    public static CoreResourceManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// The public setter lets other code swap the hitter; SetPlayers destroys whatever hitter is
    /// held here before spawning a new one.
    /// </summary>
    public NewHitter Hitter
    {
        set { _hitter = value; }
        get { return _hitter; }
    }

    public NewPitcher Pitcher
    {
        get { return _pitcher; }
    }

    public NewCatcher Catcher
    {
        get { return _catcher; }
    }

    public List<NewFielder> ListFielder
    {
        get { return _listFielder; }
    }

    public List<NewRunner> ListRunner
    {
        get { return _listRunner; }
    }

    public NewBall Ball
    {
        get { return _ball; }
    }

    public Ground Ground
    {
        get { return _ground; }
    }

    public GameObject GoObjectParent
    {
        get { return _goObjectParent; }
    }

    /// <summary>
    /// 플레이어와 관련된 것들을 setting
    /// </summary>
    public void SetPlayers()
    {
        // Destroys every player spawned by an earlier call before the lists are cleared, so
        // repeated calls do not leave old players in the scene; on the first call the fields are
        // null and the lists empty, so nothing is destroyed.
        if (_hitter != null)
        {
            Destroy(_hitter.gameObject);
        }

        if (_pitcher != null)
        {
            Destroy(_pitcher.gameObject);
        }

        if (_catcher != null)
        {
            Destroy(_catcher.gameObject);
        }
        foreach (var runner in _listRunner)
        {
            Destroy(runner.gameObject);
        }

        foreach (var fielder in _listFielder)
        {
            Destroy(fielder.gameObject);
        }

        _listRunner.Clear();
        _listFielder.Clear();

        // Defaults to offense so the scene can run without a GamePlayManager.
        bool isOffense = true;
        if (GamePlayManager.Instance != null)
        {
            isOffense = GamePlayManager.Instance.IsOffense();
        }
        // On offense the hitter and runners come from the "mine" prefabs and the pitcher, catcher
        // and fielders from "other"; the else branch swaps every choice.
        if (isOffense)
        {
            GameObject hitter = GameObject.Instantiate(ObjectPoolManager.Instance.GoHitterMine);
            // Each object is parented under the shared parent with unit scale, then placed at the
            // world position of its ground marker.
            hitter.transform.parent = _goObjectParent.transform;
            hitter.transform.localScale = Vector3.one;
            hitter.transform.position = Ground.GetBase(Ground.BasePosition.BATTING_POSITION).transform.position;
            _hitter = hitter.GetComponent<NewHitter>();

            GameObject pitcher = GameObject.Instantiate(ObjectPoolManager.Instance.GoPitcherOther);
            pitcher.transform.parent = _goObjectParent.transform;
            pitcher.transform.localScale = Vector3.one;
            pitcher.transform.position = Ground.GetBase(Ground.BasePosition.PITCHING_POSITION).transform.position;
            _pitcher = pitcher.GetComponent<NewPitcher>();

            GameObject catcher = GameObject.Instantiate(ObjectPoolManager.Instance.GoCatcherOther);
            catcher.transform.parent = _goObjectParent.transform;
            catcher.transform.localScale = Vector3.one;
            catcher.transform.position = Ground.GetBase(Ground.BasePosition.CATCHING_POSITION).transform.position;
            _catcher = catcher.GetComponent<NewCatcher>();

            // Four runners are spawned at home plate and left inactive until a play needs them.
            for (int i = 0; i < 4; i++)
            {
                GameObject runner = GameObject.Instantiate(ObjectPoolManager.Instance.GoRunnerMine);
                runner.transform.parent = _goObjectParent.transform;
                runner.transform.localScale = Vector3.one;
                runner.transform.position = Ground.GetBase(Ground.BasePosition.HOME_BASE).transform.position;
                runner.SetActive(false);
                _listRunner.Add(runner.GetComponent<NewRunner>());
            }

            // Seven fielders take the BasePosition values 7 to 13 in order: i = 0 uses 7 and i = 6
            // uses 13. GetFielder depends on this order.
            for (int i = 0; i < 7; i++)
            {
                GameObject fielder = GameObject.Instantiate(ObjectPoolManager.Instance.GoFielderOther);
                fielder.transform.parent = _goObjectParent.transform;
                fielder.transform.localScale = Vector3.one;
                fielder.transform.position = Ground.GetBase((Ground.BasePosition)(7 + i)).transform.position;
                _listFielder.Add(fielder.GetComponent<NewFielder>());
            }
        }
        else
        {
            GameObject hitter = GameObject.Instantiate(ObjectPoolManager.Instance.GoHitterOther);
            hitter.transform.parent = _goObjectParent.transform;
            hitter.transform.localScale = Vector3.one;
            hitter.transform.position = Ground.GetBase(Ground.BasePosition.BATTING_POSITION).transform.position;
            _hitter = hitter.GetComponent<NewHitter>();




            GameObject pitcher = GameObject.Instantiate(ObjectPoolManager.Instance.GoPitcherMine);
            pitcher.transform.parent = _goObjectParent.transform;
            pitcher.transform.localScale = Vector3.one;
            pitcher.transform.position = Ground.GetBase(Ground.BasePosition.PITCHING_POSITION).transform.position;
            _pitcher = pitcher.GetComponent<NewPitcher>();

            GameObject catcher = GameObject.Instantiate(ObjectPoolManager.Instance.GoCatcherMine);
            catcher.transform.parent = _goObjectParent.transform;
            catcher.transform.localScale = Vector3.one;
            catcher.transform.position = Ground.GetBase(Ground.BasePosition.CATCHING_POSITION).transform.position;
            _catcher = catcher.GetComponent<NewCatcher>();

            for (int i = 0; i < 4; i++)
            {
                GameObject runner = GameObject.Instantiate(ObjectPoolManager.Instance.GoRunnerOther);
                runner.transform.parent = _goObjectParent.transform;
                runner.transform.localScale = Vector3.one;
                runner.transform.position = Ground.GetBase(Ground.BasePosition.HOME_BASE).transform.position;
                runner.SetActive(false);
                _listRunner.Add(runner.GetComponent<NewRunner>());
            }

            for (int i = 0; i < 7; i++)
            {
                GameObject fielder = GameObject.Instantiate(ObjectPoolManager.Instance.GoFielderMine);
                fielder.transform.parent = _goObjectParent.transform;
                fielder.transform.localScale = Vector3.one;
                fielder.transform.position = Ground.GetBase((Ground.BasePosition)(7 + i)).transform.position;
                _listFielder.Add(fielder.GetComponent<NewFielder>());
            }
        }
    }

    /// <summary>
    /// Next Player까지 가지 않고 즉신 처리 되는 경우에 일부 Player들의 Transform값 초기화 해준다.
    /// </summary>
    public void ResetPlayerPosition()
    {
        // Assumes SetPlayers has already run: hitter, pitcher and catcher must exist and the
        // fielder list must hold at least seven entries.
        _hitter.SetActive(true);
        _hitter.OnIdle();
        _pitcher.OnIdle();
        _catcher.OnIdle();
        _ball.Init();

        foreach (var runner in _listRunner)
        {
            if(runner.RunnerInfo != null)
            {
                Debug.LogError(runner.RunnerInfo.CurrentBase + " " + runner.RunnerInfo.DestinationBase + " " + runner.FinalDestinationBase + " " +runner.RunnerInfo.IsOut);
            }
            // A runner whose destination is home has its final destination pulled back to its
            // current base, so it is placed at that base below; for example, a runner on B2
            // heading home ends up at the second-base runner spot.
            if (runner.RunnerInfo != null && runner.RunnerInfo.DestinationBase == BaseType.HOME)
            {
                runner.FinalDestinationBase = runner.RunnerInfo.CurrentBase;
            }
            if(runner.RunnerInfo != null)
            {
                // Only B1, B2 and B3 move the runner, and any other final destination leaves its
                // position unchanged. Runners without RunnerInfo are not moved but are still set
                // idle.
                switch(runner.FinalDestinationBase)
                {
                    case BaseType.B1:
                        runner.transform.position = Ground.GetBase(Ground.BasePosition.FIRST_BASE_RUNNER).transform.position;
                        break;
                    case BaseType.B2:
                        runner.transform.position = Ground.GetBase(Ground.BasePosition.SECOND_BASE_RUNNER).transform.position;
                        break;
                    case BaseType.B3:
                        runner.transform.position = Ground.GetBase(Ground.BasePosition.THIRD_BASE_RUNNER).transform.position;
                        break;
                }
            }
            runner.OnIdle();
        }

        // Fielders return to the same BasePosition 7 + i markers used when they were spawned.
        for (int i = 0; i < 7; i++)
        {
            _listFielder[i].transform.position = Ground.GetBase((Ground.BasePosition)(7 + i)).transform.position;
            _listFielder[i].OnIdle();
        }
    }

    /// <summary>
    /// 스테디움 Setting
    /// </summary>
    public void SetStadium()
    {
        _ground.SetTexture();
    }

    /// <summary>
    /// Passes the current side to the ground, with the same offense default as SetPlayers.
    /// </summary>
    public void SetGround()
    {
        bool isOffense = true;
        if (GamePlayManager.Instance != null)
        {
            isOffense = GamePlayManager.Instance.IsOffense();
        }
        this.Ground.SetGround(isOffense);
    }

    public NewFielder GetFielder(NewFielder.FielderCategory fielderCategory)
    {
        // Indexes the fielder list by the category's integer value, so category value n returns
        // the fielder spawned at BasePosition 7 + n.
        return _listFielder[(int)fielderCategory];
    }

    void Awake()
    {
        if (_instance == null)
            _instance = this;
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Stadium and ground are set up before the players are spawned at ground markers.
    /// </summary>
    void Start()
    {
        SetStadium();
        SetGround();
        SetPlayers();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
