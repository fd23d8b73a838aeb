using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens popups from their prefabs under its own transform and keeps them in a stack: a popup
/// that accumulates goes on top of those open, any other replaces them all. Each popup's panels
/// sit above the ones below it, and the dimmed layer lies under the topmost popup that asks for
/// one. A scene's popups close when the next scene loads.
/// </summary>
public class PopupManager : MonoBehaviour
{
	private const int BASE_DEPTH = 100;
	private const int DEPTH_STEP = 100;

	private static PopupManager _instance;

	public static PopupManager Instance
	{
		get { return _instance; }
	}

	[SerializeField] private UIPanel _pnlDimmedLayer;

	private readonly List<UIPopup> _listPopup = new List<UIPopup>();

	/// <summary>
	/// callback gets the new popup's object before this returns, so it can fill the popup in.
	/// </summary>
	public void CreatePopup(string prefabName, bool isAccumulate, bool hasDimmedLayer, Action<GameObject> callback)
	{
		if (!isAccumulate)
		{
			while (_listPopup.Count > 0)
				RemovePopup();
		}

		GameObject goPopup = Instantiate(Resources.Load(prefabName)) as GameObject;
		goPopup.transform.SetParent(transform, false);

		if (callback != null)
			callback(goPopup);

		UIPopup popup = goPopup.GetComponent<UIPopup>();
		popup.HasDimmedLayer = hasDimmedLayer;
		popup.UpdateDepth(BASE_DEPTH + _listPopup.Count * DEPTH_STEP);
		popup.CheckNotch();
		popup.InitPosition();
		_listPopup.Add(popup);
		popup.StartCoroutine(popup.ResetPosition());

		UpdateDimmedLayer();
	}

	public UIPopup GetTopMost()
	{
		return _listPopup.Count > 0 ? _listPopup[_listPopup.Count - 1] : null;
	}

	public void RemovePopup()
	{
		RemovePopup(GetTopMost());
	}

	/// <summary>
	/// A popup that is already gone is left alone.
	/// </summary>
	public void RemovePopup(UIPopup popup)
	{
		if (popup == null || !_listPopup.Remove(popup))
			return;

		Destroy(popup.gameObject);
		UpdateDimmedLayer();
	}

	private void UpdateDimmedLayer()
	{
		int index = _listPopup.FindLastIndex(popup => popup.HasDimmedLayer);
		_pnlDimmedLayer.gameObject.SetActive(index >= 0);
		if (index >= 0)
			_pnlDimmedLayer.depth = BASE_DEPTH + index * DEPTH_STEP - 1;
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		while (_listPopup.Count > 0)
			RemovePopup();
	}
}
