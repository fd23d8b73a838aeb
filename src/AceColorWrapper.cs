/*
 * Drives a UIWidget's color from the public Color field every frame, also in edit mode. A saved
 * color is put back into both the field and the widget on enable and disable. SetColor updates the
 * field, the saved color and the widget together.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(UIWidget))]
public class AceColorWrapper : MonoBehaviour {

	public Color	Color;
	public bool		IsOnlyAlpha;
	Color 			_oldColor;
	UIWidget 		_widget		= null;

	void Awake() {
		_oldColor		= Color;
		GetWidget ();
		_widget.color	= Color;
	}

	void Start () {
		GetWidget ();
	}
	
	void OnEnable() {
		GetWidget ();
		Color			= _oldColor;
		_widget.color	= _oldColor;
	}
	
	void Update () {
		GetWidget ();
		
		// With IsOnlyAlpha set, the widget keeps its own RGB and takes only the alpha of Color.
		if ( IsOnlyAlpha ) {
			Color color			= _widget.color;
			color.a				= Color.a;
			_widget.color		= color;
		}
		else {
			_widget.color 		= Color;
		}
	}
	
	void GetWidget() {
		if (_widget == null) {
			_widget = GetComponent<UIWidget>();
		}
	}

	void OnDisable() {
		GetWidget ();
		Color			= _oldColor;
		if(_widget) {
			_widget.color = _oldColor;
		}
	}

	public void SetColor ( Color c) {
		Color			= _oldColor = c;
		GetWidget ();
		if(_widget) {
			_widget.color = Color;
		}
	}

	public void SetOldColor( Color c ) {
		_oldColor		= c;
	}

	public Color GetColor() {
		if ( _widget != null) { 
			return _widget.color;
		} else {
			return Color;
		}
	}
}
