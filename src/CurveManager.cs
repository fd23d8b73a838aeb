using System.Collections.Generic;
using UnityEngine;

public class CurveManager : MonoBehaviour
{
    #region enum
    public enum Curve_Type
    {
        PITCH_FAST,             // 피칭 커브 (누르는 타이밍에 따라서 리절트 변경)

        PITCH_TO_B1,            // 피칭 후 본루 -> 1루 송구
        BAT_HIT_ONE,            // 배트 커브 (1루타)
        BAT_HIT_TWO,            // 배트 커브 (2루타)
        BAT_HIT_THREE,          // 배트 커브 (3루타)
        BAT_HIT_HOMERUN,        // 배트 커브 (홈런)

        BAT_FLY_OUT,            // 배팅 커브 (짧은 플라이 아웃)
        BAT_DOUBLE_PLAY,        // 배팅 커브 (강한 땅볼 더블아웃)
        THROW_DOUBLE_PLAY,      // 송구 커브 (더블플레이 토스)
        BAT_BUNT,               // 번트 커브
        THROW_BUNT,             // 수비 1루 커브
        THROW_PITCH_OUT,        // 견제사 커브
        PITCH_WILD,             // 와일드피치
        PITCH_BEAN_BALL,        // 몸쪽으로 날아가는 피칭
    }
    #endregion

    #region serialize fields
    [SerializeField]
    private List<BezierCurve> _listCurve = new List<BezierCurve>();

    [SerializeField]
    private List<Vector3> _listPoint = new List<Vector3>();
    #endregion

    #region properties
    public List<BezierCurve> ListCurve
    {
        get { return _listCurve; }
    }

    public List<Vector3> ListPoint
    {
        get { return _listPoint; }
    }
    #endregion

    public void Init()
    {
        // Appends without clearing, so calling Init again after Awake duplicates every curve and
        // shifts nothing into place.
        BezierCurve[] arrCurve = GetComponentsInChildren<BezierCurve>();
        foreach (BezierCurve curve in arrCurve)
        {
            _listCurve.Add(curve);
        }
    }

    public void ResetCurve(Curve_Type curveType)
    {
        // The enum value is used as a list index, so child curve order under this object must
        // match Curve_Type order; a missing child throws ArgumentOutOfRangeException.
        BezierCurve curve = _listCurve[(int)curveType];
        // Shares the curve's own point list, not a copy, so SetPoint afterwards edits that
        // BezierCurve's points.
        _listPoint = curve.ListPoint;
    }

    public void SetPoint(int index, Vector3 point)
    {
        _listPoint[index] = point;
    }

    public Vector3 GetPoint(float t)
    {
        // Only quadratic curves with exactly three control points are evaluated; any other count
        // yields Vector3.zero.
        if (_listPoint.Count == 3)
        {
            return transform.TransformPoint(Bezier.GetPoint(_listPoint[0], _listPoint[1], _listPoint[2], t));
        }

        return Vector3.zero;
    }

    public Vector3 GetVelocity(float t)
    {
        if (ListPoint.Count == 3)
        {
            // Subtracting transform.position leaves only the rotation and scale of the transform
            // applied, which is what a direction needs.
            return transform.TransformPoint(Bezier.GetFirstDerivative(_listPoint[0], _listPoint[1], _listPoint[2], t)) - transform.position;
        }

        return Vector3.zero;
    }

    public Vector3 GetDirection(float t)
    {
        // A zero velocity normalizes to Vector3.zero, so callers get no direction when the point
        // count is not three.
        return GetVelocity(t).normalized;
    }

    #region unity event function
    void Awake()
    {
        Init();
    }

    void Start () {
		
	}
	
	void Update () {
		
	}
    #endregion
}
