/*
 * Scene singleton that starts one of a serialized list of behavior trees by play type and
 * remembers which type was last started.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;


public class BTPlayManager : MonoBehaviour
{
    public enum BT_TYPE
    {
        BT_NONE,
        BT_THROW_STRIKE,
        BT_THROW_BALL,
        BT_HIT,
        BT_DOUBLE_HIT,
        BT_TRIPLE_HIT,
        BT_HOMERUN,
        BT_STEAL,
        BT_FLY_OUT,
        BT_DOUBLE_PLAY,
        BT_PICK_OFF,
        BT_PITCH_OUT,
        BT_BUNT,
        BT_WILD_PITCH,
        BT_PICK_OFF_FAIL,
        BT_PITCH_OUT_FAIL,
        BT_PITCH_BEAN_BALL,
    }

    private static BTPlayManager _instance;
    private BT_TYPE _currentBtType;



    /// <summary>
    /// Indexed by the integer value of BT_TYPE, so entries must follow the enum order, including a
    /// slot for BT_NONE at index 0; BT_PITCH_BEAN_BALL needs index 16, so all types need 17
    /// entries.
    /// </summary>
    [SerializeField]
    private List<BehaviorTree> _listBT = new List<BehaviorTree>();

    public static BTPlayManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public BT_TYPE CurrentBtType
    {
        get
        {
            return _currentBtType;
        }
    }

    public void PlayBT(BT_TYPE btType)
    {
        // Only enables the chosen tree; a tree started earlier is not stopped here.
        _listBT[(int)btType].EnableBehavior();
        _currentBtType = btType;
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

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
