/*
 * Holds the stadium field art and lists of marker objects for bases and fielding spots. SetTexture
 * loads one stadium texture into both the pitching and batting ground views. SetGround shows the
 * batting view and hides the pitching one. GetBase looks up a marker in the batting base list by
 * BasePosition ordinal, and runners use it for their positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ground : MonoBehaviour
{
    public enum Stadium
    {
        Stadium_001 = 0,
        Stadium_002,
        Stadium_003,
        Stadium_004,
        Stadium_005,

        /// <summary>
        /// Count of stadiums, not a stadium itself, because the values above start at 0.
        /// </summary>
        Stadium_Num
    }

    /// <summary>
    /// GetBase indexes _listGoBaseBat by these ordinals, so that list's inspector order must follow
    /// this declaration order; for example, HOME_BASE is index 3.
    /// </summary>
    public enum BasePosition
    {
        FIRST_BASE,
        SECOND_BASE,
        THIRD_BASE,
        HOME_BASE,
        BATTING_POSITION,
        PITCHING_POSITION,
        CATCHING_POSITION,
        B1_POSITION,
        B2_POSITION,
        B3_POSITION,
        SS_POSITION,
        LF_POSITION,
        CF_POSITION,
        RF_POSITION,
        OUTFIELDPLAY_B2_POSITION,
        OUTFIELDPLAY_SS_POSITION,
        TRIPLEHIT_RF_SLIDING_START_POSITION,
        TRIPLEHIT_RF_SLIDING_END_POSITION,
        FLYOUT_CF_POSITION,
        HIT_CF_POSITION,
        DOUBLEHIT_B2_POSITION,
        FIRST_BASE_RUNNER,
        SECOND_BASE_RUNNER,
        THIRD_BASE_RUNNER,
    }

    [SerializeField] private UITexture _texGroundPit;
    [SerializeField] private UITexture _texGroundBat;

    [SerializeField] private GameObject _goPit;
    [SerializeField] private GameObject _goBat;

    [SerializeField] private List<GameObject> _listGoBasePit = new List<GameObject>();
    [SerializeField] private List<GameObject> _listGoBaseBat = new List<GameObject>();
    [SerializeField] private List<GameObject> _listGoGroundPositionBat = new List<GameObject>();


    public List<GameObject> ListGoBasePit { get { return _listGoBasePit; } }
    public List<GameObject> ListGoBaseBat { get { return _listGoBaseBat; } }
    public List<GameObject> ListGoGroundPositionBat { get { return _listGoGroundPositionBat; } }


    public void SetTexture()
    {
        // For example, Stadium_003 has value 2, which gives 3 and the resource name ground_03;
        // without GlobalData the name is ground_01.
        int stadiumNum = 1;
        if(GlobalData.Instance != null)
        {
            stadiumNum = (int)GlobalData.Instance.Stadium;
            stadiumNum += 1;
        }

        string strTexturePath = "ground_0" + stadiumNum.ToString();
            _texGroundPit.mainTexture = Resources.Load(strTexturePath) as Texture;
        // Both textures are loaded from the same resource path, so the two views always show the
        // same stadium.
        _texGroundBat.mainTexture = Resources.Load(strTexturePath) as Texture;

    }

    public void SetGround(bool isOffensive)
    {
        _goPit.SetActive(false);
        _goBat.SetActive(true);


    }

    public GameObject GetBase(BasePosition basePosition)
    {
        // List indexing throws ArgumentOutOfRangeException when the list has fewer entries than
        // the ordinal.
        return _listGoBaseBat[(int)basePosition];
    }

    public bool IsBatGroundActive()
    {
        return _goBat.activeSelf;
    }


    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
