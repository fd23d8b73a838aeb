/*
 * Copies the parent's UILabel text into this object's UILabel once, on the first Update after
 * Awake; later changes to the parent are not followed.
 */
using UnityEngine;

public class AceShadowLabel : MonoBehaviour {

	private UILabel _label;
	private UILabel _labelOrigin;

	private bool _isSync;

	// Use this for initialization
	void Awake () {
		_isSync = false;

		_label = this.GetComponent<UILabel>();
		_labelOrigin = this.transform.parent.GetComponent<UILabel>();
		_label.text = "";
	}
	
	void Start () {
	}

	void Update() {
		if (_isSync == false && _label != null && _labelOrigin != null) {
			_label.text = _labelOrigin.text;
			_isSync = true;
		}
	}
}
