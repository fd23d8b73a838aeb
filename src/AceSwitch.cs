/*
 * Activates each direct-child AceCase whose string equals the one given to SetCase and deactivates
 * the rest; integers are compared by their ToString form.
 */
using UnityEngine;
using System.Collections.Generic;

public class AceSwitch : MonoBehaviour {

	string _strCase;

	List<AceCase> _listCaseComponent = new List<AceCase>();

	public void SetCase(int intCase) {
		SetCase(intCase.ToString());
	}

	public void SetCase(string strCase) {
		_strCase = strCase;

		foreach (AceCase aceCase in _listCaseComponent) {
			if (_strCase == aceCase.StrCase) {
				aceCase.gameObject.SetActive(true);
			}
			else {
				aceCase.gameObject.SetActive(false);
			}
		}
	}

	void AddCase() {
		_listCaseComponent.Clear();

		// GetComponentsInChildren skips inactive objects by default, so cases inactive at Awake
		// are never collected.
		AceCase[] childCase = gameObject.GetComponentsInChildren<AceCase>();

		foreach(AceCase aceCase in childCase) {
			//parent의 차일드만 구한다.
			if (aceCase.transform.parent == this.transform) {
				_listCaseComponent.Add(aceCase);
			}
		}
	}

	void Awake() {
		AddCase();
	}

}
