/*
 * Holds a case string that a parent AceSwitch matches against, and logs an error on Awake if no
 * AceSwitch is found above it.
 */
using UnityEngine;

[System.Serializable]
public class AceCase : MonoBehaviour {
	[SerializeField]
	private string _strCase;

	public string StrCase {
		get { return _strCase; }
	}

	private void CheckValidation() {
		AceSwitch aceSwitch = GetComponentInParent<AceSwitch>();
		if (aceSwitch == null) {
			Debug.LogError(gameObject.name + " Case must be a child of Switch!!!");
		}
	}

	void Awake () {
		CheckValidation();
	}
}
