/*
 * Tweens an integer shown on a sibling UILabel, formatted by AceUtil.ConvertComma between an
 * optional prefix and postfix. The tweener calls OnUpdate with a factor, which interpolates from
 * _from to _to and writes the result through the value setter to the label. SetNewNumber starts a
 * new tween from the number last stored.
 */
using UnityEngine;

public class AceExtNumberLabel : UITweener
{
	[SerializeField] private string _prefix = null;
	[SerializeField] private string _postfix = null;
	[SerializeField] private bool _autoPlay = false;
	[SerializeField] private int _from = 0;
	[SerializeField] private int _to = 0;

	private int _currentNumber = 0;
	private UILabel _label = null;

	public int value { 
		get 
		{ 
			return _currentNumber; 
		} 
		
		set 
		{
			_currentNumber = value;
			if (_label == null)
			{
				_label = this.gameObject.GetComponent<UILabel>();
			}

			_label.text = _prefix + AceUtil.Instance.ConvertComma(_currentNumber) + _postfix;
		}
	}

	public void SetNumber(int num)
	{
		// Only stores the number; the label text is not changed until value is set.
		_currentNumber = num;
	}

	public void SetNewNumber(int newNum)
	{
		this.enabled = true;
		_from = _currentNumber;
		_to = newNum;

		this.ResetToBeginning();
		this.PlayForward();
	}

	public void SetPrefix(string prefix)
	{
		_prefix = prefix;
	}

	public void SetPostfix(string postfix)
	{
		_postfix = postfix;	
	}

	void Awake()
	{
		_label = this.gameObject.GetComponent<UILabel>();
		// The tween stays idle unless _autoPlay is set.
		this.enabled = _autoPlay;
	}
	
	protected override void OnUpdate(float factor, bool isFinished) { 

		// The cast truncates: going from 0 to 1000, a factor of 0.4567 gives 456.7, which is shown
		// as 456.
		value = (int)(_from * (1f - factor) + _to * factor); 
	}

	
	public static AceExtNumberLabel Begin (GameObject go, float duration, int number)
	{
		Debug.Log("Begin");
		AceExtNumberLabel comp = UITweener.Begin<AceExtNumberLabel>(go, duration);
		comp._from = comp.value;
		comp._to = number;

		// A zero or negative duration jumps straight to the end value and stops the tween.
		if (duration <= 0)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}

		return comp;
	}
	
	public override void SetStartToCurrentValue() { _from = value; }
	public override void SetEndToCurrentValue() { _to = value; }
}
