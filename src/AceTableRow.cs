using UnityEngine;

public class AceTableRow : MonoBehaviour {

	// 오브젝트간 오프셋
	[SerializeField]
	private int _offsetY;

	/// <summary>
	/// The new y is taken first, then _offsetY is subtracted, so a positive offset leaves a gap
	/// below the row above.
	/// </summary>
	public void ResetPosition(float newPositionY) {
		Vector3 newPosition = this.transform.localPosition;
		newPosition.y = newPositionY;
		
		newPosition.y -= _offsetY;
		this.transform.localPosition = newPosition;
	}

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
