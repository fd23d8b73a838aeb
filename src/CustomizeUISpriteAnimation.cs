using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Frame animation of a player's sprite: shows its frames in turn at a set rate, and starts over
/// on ResetToBeginning.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class CustomizeUISpriteAnimation : MonoBehaviour
{
	[SerializeField] private List<string> _listFrame = new List<string>();
	[SerializeField] private int _framesPerSecond = 30;
	[SerializeField] private bool _isLoop = true;

	private UISprite _sprite;
	private float _delta;
	private int _index;

	public void ResetToBeginning()
	{
		_delta = 0f;
		_index = 0;
		SetFrame();
	}

	private void SetFrame()
	{
		if (_sprite == null)
			_sprite = GetComponent<UISprite>();
		if (_index < _listFrame.Count)
			_sprite.spriteName = _listFrame[_index];
	}

	void Update()
	{
		if (_listFrame.Count == 0 || _framesPerSecond <= 0)
			return;

		_delta += Time.deltaTime;
		float rate = 1f / _framesPerSecond;
		while (_delta >= rate)
		{
			_delta -= rate;
			if (_index + 1 < _listFrame.Count)
				_index++;
			else if (_isLoop)
				_index = 0;
			else
				enabled = false;
		}
		SetFrame();
	}
}
