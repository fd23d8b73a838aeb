using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives its widget the colour of the list at an index, as AceSpriteChanger does with sprites.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class AceColorChanger : MonoBehaviour
{
	[SerializeField] private List<Color> _listColor = new List<Color>();

	private UIWidget _widget;

	public void SetColor(int index)
	{
		if (_widget == null)
			_widget = GetComponent<UIWidget>();

		if (index >= 0 && index < _listColor.Count)
			_widget.color = _listColor[index];
	}
}
