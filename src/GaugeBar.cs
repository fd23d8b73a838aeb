/*
 * Draws a gauge as a row of copied slot objects in a UIGrid. Each SetInfo call destroys the
 * current slots, creates one per point up to the maximum, and repositions the grid.
 */
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class GaugeBar : MonoBehaviour
{
	[SerializeField] private int _maxGauge;
	[SerializeField] private GameObject _goGaugeSlot;

	/// <summary>
	/// Cached in Awake; RequireComponent makes sure the grid is present.
	/// </summary>
	private UIGrid _gaugeGrid;

	public void SetInfo(int currGauge)
	{
		foreach (Transform trans in _gaugeGrid.GetChildList())
		{
			// DestroyImmediate removes the old slots at once, so the Reposition below only lays
			// out the new ones.
			DestroyImmediate(trans.gameObject);
		}

		// Capped at _maxGauge: with a maximum of 5, a value of 7 draws 5 slots, and 0 or a
		// negative value draws none.
		int numToFill = currGauge >= _maxGauge ? _maxGauge : currGauge;

		for (int i = 0; i < numToFill; ++i)
		{
			GameObject go = Instantiate(_goGaugeSlot);
			go.transform.parent = _gaugeGrid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
		}

		_gaugeGrid.repositionNow = true;
		_gaugeGrid.Reposition();
	}

	private void Awake()
	{
		_gaugeGrid = gameObject.GetComponent<UIGrid>();
	}

}
