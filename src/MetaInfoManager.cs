using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// The game data tables from the backend: assets, exchanges, level info and products. LoadMeta
/// asks for the list of tables, then for each table; a getter gives null until its table is in.
/// </summary>
public class MetaInfoManager : MonoBehaviour
{
	private static MetaInfoManager _instance;

	public static MetaInfoManager Instance
	{
		get { return _instance; }
	}

	private MetaInfoAsset _metaInfoAsset;
	private MetaInfoExchange _metaInfoExchange;
	private MetaInfoLvInfo _metaInfoLvInfo;
	private MetaInfoProduct _metaInfoProduct;

	public MetaInfoAsset GetMetaInfoAsset()
	{
		return _metaInfoAsset;
	}

	public MetaInfoExchange GetMetaInfoExchange()
	{
		return _metaInfoExchange;
	}

	public MetaInfoLvInfo GetMetaInfoLvInfo()
	{
		return _metaInfoLvInfo;
	}

	public MetaInfoProduct GetMetaInfoProduct()
	{
		return _metaInfoProduct;
	}

	public void LoadMeta()
	{
		StartCoroutine(LoadMetaInfos());
	}

	/// <summary>
	/// The meta version reply is the list of tables, each with its key and hash.
	/// </summary>
	private IEnumerator LoadMetaInfos()
	{
		JsonData metas = null;
		yield return StartCoroutine(PelveVioCMD.Instance.GetMetaVersion(delegate (JsonData data) { metas = data; }, null));

		if (metas == null || !metas.IsArray)
			yield break;

		for (int i = 0; i < metas.Count; i++)
		{
			MetaInfo metaInfo = new MetaInfo(metas[i]);
			yield return StartCoroutine(PelveVioCMD.Instance.GetMetaInfo(metaInfo.key, ProcessMetaInfo, null));
		}
	}

	public void ProcessMetaInfo(JsonData data)
	{
		switch (new MetaInfo(data).key)
		{
			case "Asset":
				_metaInfoAsset = new MetaInfoAsset(data);
				break;
			case "Exchange":
				_metaInfoExchange = new MetaInfoExchange(data);
				break;
			case "LvInfo":
				_metaInfoLvInfo = new MetaInfoLvInfo(data);
				break;
			case "Product":
				_metaInfoProduct = new MetaInfoProduct(data);
				break;
		}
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
	}
}
