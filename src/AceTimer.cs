using UnityEngine;

/// <summary>
/// Counts a time down to zero (or, with isCountDown false, up from it) and shows it on its label;
/// a count down calls back when it reaches zero.
/// </summary>
public class AceTimer : MonoBehaviour
{
	public delegate void Callback();

	/// <summary>
	/// TIMER_DEFAULT shows hours, minutes and seconds; TIMER_PRESET only the whole seconds.
	/// </summary>
	public enum TIMER_TYPE
	{
		TIMER_DEFAULT,
		TIMER_PRESET,
	}

	[SerializeField] private UILabel _lbTime;

	private float _time;
	private bool _isCountDown;
	private bool _isCounting;
	private Callback _callback;
	private TIMER_TYPE _timerType;

	public void SetTimer(float time, Callback callback = null, bool isCountDown = true, TIMER_TYPE timerType = TIMER_TYPE.TIMER_DEFAULT)
	{
		_time = Mathf.Max(time, 0f);
		_callback = callback;
		_isCountDown = isCountDown;
		_timerType = timerType;
		_isCounting = true;
		ShowTime();
	}

	public void StopTimer()
	{
		_isCounting = false;
	}

	public float GetRemainTime()
	{
		return _time;
	}

	public bool IsCounting()
	{
		return _isCounting;
	}

	/// <summary>
	/// Time left is shown rounded up, time passed rounded down.
	/// </summary>
	private void ShowTime()
	{
		int seconds = _isCountDown ? Mathf.CeilToInt(_time) : Mathf.FloorToInt(_time);
		if (_timerType == TIMER_TYPE.TIMER_PRESET)
			_lbTime.text = seconds.ToString();
		else
			_lbTime.text = string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}

	void Update()
	{
		if (!_isCounting)
			return;

		if (!_isCountDown)
		{
			_time += Time.deltaTime;
			ShowTime();
			return;
		}

		_time = Mathf.Max(_time - Time.deltaTime, 0f);
		ShowTime();
		if (_time <= 0f)
		{
			_isCounting = false;
			if (_callback != null)
				_callback();
		}
	}
}
