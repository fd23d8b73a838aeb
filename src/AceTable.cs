/*
 * Stacks the AceTableRow children vertically: each active row after the first is placed under the
 * previous row's local y minus that row's lower extent.
 */
using UnityEngine;

public class AceTable : MonoBehaviour {

	private AceTableRow[] _tableRows;
	private Vector3		  _prevRowPosition;
	private float		  _prevRowSize;

	public void SetTableRows() {
		_tableRows = this.gameObject.GetComponentsInChildren<AceTableRow> ();
	}

	[ContextMenu ("Execute")]
	public void ResetPosition() {
		SetTableRows ();

		for (int i = 0; i < _tableRows.Length; ++i) {
			// Inactive rows are not moved but still become the reference for the next row.
			if (i >= 1 && _tableRows [i].gameObject.activeSelf)
				_tableRows [i].ResetPosition (_prevRowPosition.y - _prevRowSize);

			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds (_tableRows [i].transform);
			_prevRowPosition = _tableRows [i].transform.localPosition;
			// Bounds centred at -20 with extent 30 give 30 - (-20) = 50, the distance from the
			// row's origin down to its lower edge.
			_prevRowSize = bounds.extents.y - bounds.center.y;
		}
	}

	void Start () {
	
	}

	void Update () {
	    
	}
}
