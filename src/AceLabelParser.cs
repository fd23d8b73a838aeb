/*
 * Fills a UILabel, also in edit mode, with the string DataParser maps to _labelId. It shows the id
 * itself when there is no string data for it. Setting Id to a new value reloads the label, and a
 * null or empty id is stored as "0".
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(UILabel))]
public class AceLabelParser : MonoBehaviour
{
	[SerializeField] private string _labelId;

	private UILabel _label;

	public UILabel GetLabel()
	{
		return _label;
	}

	public string Id
	{
		get
		{
			return _labelId;
		}
		set
		{
			// Assigning the current id again does nothing, so the label is not reloaded.
			if (value == _labelId)
				return;
			if(string.IsNullOrEmpty(value))
				_labelId = "0";
			else
				_labelId = value;
			this.SetLabel();
		}
	}

	/// <summary>
	/// 외부 라벨텍스트를 얻는다
	/// </summary>
	/// <returns>The external label.</returns>
	public string GetLabelFormat()
	{
		// Without a DataParser instance, this returns an empty string and SetLabel leaves the
		// label unchanged.
		if ( DataParser.Instance == null ) {
			return "";
		}

		StringData data = DataParser.Instance.GetStringData(_labelId);
		if (data != null)
		{
			return DataParser.Instance.GetStringByStringData(data);
		}

		return string.Empty;
	}
	
	void Awake()
	{
		_label = this.gameObject.GetComponent<UILabel>();

		SetLabel();
	}

	public void SetLabel()
	{
		if ( DataParser.Instance == null ) {
			return;
		}

		if (_label == null)
		{
			_label = this.gameObject.GetComponent<UILabel>();
		}

		StringData data = DataParser.Instance.GetStringData(_labelId);
		if (data != null)
		{
			if (DataParser.Instance == null)
			{
				Debug.LogError("DataParser.Instance == null");
			}
			
			_label.text = DataParser.Instance.GetStringByStringData(data);
		}
		else
		{
			_label.text = _labelId;
		}
	}
}
