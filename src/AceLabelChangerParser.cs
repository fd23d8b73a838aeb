/*
 * Switches a UILabel between several string ids by index, resolving each id through DataParser
 * string data. SetLabel clears the text for an index outside the list. GetLabelFormat returns an
 * empty string for an index past the end or for the id "0".
 */
using UnityEngine;
using System.Collections.Generic;

public class AceLabelChangerParser : MonoBehaviour {

	private UILabel _label;

	[SerializeField]
	private List< string > _listId = new List< string >();

	public void SetLabel(int labelIndex)
	{
		if (labelIndex < 0 || labelIndex >= _listId.Count)
		{
			_label.text = "";
			return;
		}
		else
		{
			if (_label != null)
			{
				StringData data = DataParser.Instance.GetStringData(_listId[labelIndex]);
				// When the id has no string data, the label keeps its previous text.
				if (data != null)
				{
					_label.text = DataParser.Instance.GetStringByStringData(data);
				}
			}
		}
	}

	/// <summary>
	/// uiText를 가져온다.
	/// </summary>
	/// <returns>The label format.</returns>
	/// <param name="index">Index.</param>
	public string GetLabelFormat(int index) 
	{
		if (_listId.Count == 0 || index >= _listId.Count)
		{
			return "";
		}

		if (_listId[index] != "0") {
			return DataParser.Instance.GetStringById(_listId[index]);
		}
		
		return "";
	}

	/// <summary>
	/// List 갯수를 얻는다.
	/// </summary>
	/// <returns>The list count.</returns>
	public int GetListCount() {
		return _listId.Count;
	}

	void Awake() {
		_label = this.GetComponent<UILabel>();
	}
}
