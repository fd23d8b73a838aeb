/*
 * Holds an inspector-editable list of control points for a Bézier curve and a fixed flag, exposing
 * both read-only; ListPoint returns the live list, so callers can change the points.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 베지어 곡선을 가진 클래스
/// </summary>
public class BezierCurve : MonoBehaviour
{
    [SerializeField]
    bool _isFixed = false;

    [SerializeField]
    List<Vector3> _listPoint = new List<Vector3>();

    public bool IsFixed
    {
        get
		{
            return _isFixed;
        }
    }

    public List<Vector3> ListPoint
    {
        get
		{
            return _listPoint;
        }
    }

    public int GetPointNum()
    {
        return ListPoint.Count;
    }
	
    void Awake()
    {

    }

    void Start()
    {

    }

    void Update()
    {
		
    }
}
