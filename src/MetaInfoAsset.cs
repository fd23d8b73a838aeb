/*
 * Turns asset metadata from JSON into MetaAsset records keyed by asset code, and answers level,
 * stat and probability questions about them. The MetaInfoAsset constructor reads the "info" array
 * and maps each entry to a MetaAsset with LitJson. It then passes the entry's "features" array to
 * SetAssetFeatures, which picks a concrete AssetFeature subclass from each element's "_type"
 * string. MetaAsset's query methods scan assetFeatures for the same _type string and downcast.
 * Level questions are forwarded, with the stored lvInfoId, to the level info that MetaInfoManager
 * holds. ExchangeResult applies the same type dispatch to a list of use results.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class AssetFeature
{
    /// <summary>
    /// Filled from the JSON "_type" key during mapping. The queries cast on this string rather than
    /// on the runtime type, so it must match the subclass chosen in SetAssetFeatures.
    /// </summary>
    public string _type;
}

public class DuelCardInitFeature : AssetFeature
{
    public string lvInfoId;
}

public class DuelCardStatFeature : AssetFeature
{
    public string attribute;
    public Name name;
    /// <summary>
    /// Indexed by level minus one in GetStat, so stats[0] belongs to level 1.
    /// </summary>
    public List<int> stats;
    public int descrOrder;

    public class Name
    {
        public string name;
        public string descr;
        public string imageName;
    }
}

public class AssetCntsActionResult : AssetFeature
{
    public List<AssetCnt> assetCnts;
}

public class AssetAttrProbFeature : AssetFeature
{
    public List<AssetProb> assets;
}

public class ExchangeResult
{
    public string assetCode;
    public int cnt;
    public List<AssetFeature> useResults;

    /// <summary>
    /// Rebuilds useResults from a JSON array and keeps only elements whose _type is
    /// "AssetCntsActionResult"; others are dropped. Each element is written back to JSON text and
    /// mapped again, so LitJson builds the concrete subclass instead of the base type.
    /// </summary>
    public void SetAssetFeatures(JsonData data)
    {
        useResults = new List<AssetFeature>();
        for (int i = 0; i < data.Count; i++)
        {
            JsonData jsonData = data[i];
            string type = AceUtil.Instance.GetStringJsonData(data[i], jsonData, "_type");

            if (type == "AssetCntsActionResult")
            {
                AssetFeature feature = JsonMapper.ToObject<AssetCntsActionResult>(data[i].ToJson());
                if (feature != null)
                {
                    useResults.Add(feature);
                }
            }
        }
    }

}

public class AssetCnt
{
    public string assetCode;
    public int cnt;
}

public class AssetProb
{
    public string assetAttr;
    public int cnt;
    public double prob;
}

public class MetaAsset
{
    public string assetCode;
    public string imgName;
    public string name;
    public string descr;

    /// <summary>
    /// Starts empty, so HasAttribute returns false when the JSON has no assetAttrs key.
    /// </summary>
    public List<string> assetAttrs = new List<string>();
    /// <summary>
    /// Stays null until SetAssetFeatures runs. The constructor calls that only when "features" is
    /// an array, which is why each query below checks for null first.
    /// </summary>
    public List<AssetFeature> assetFeatures;

    /// <summary>
    /// Replaces any earlier list. Elements whose _type is not one of the three recognised names are
    /// skipped. JSON order is kept, so the queries that stop at the first match depend on it.
    /// </summary>
    public void SetAssetFeatures(JsonData data)
    {
        assetFeatures = new List<AssetFeature>();
        for (int i = 0; i < data.Count; i++)
        {
            JsonData jsonData = data[i];
            string type = AceUtil.Instance.GetStringJsonData(data[i], jsonData, "_type");

            if (type == "DuelCardInitFeature")
            {
                AssetFeature feature = JsonMapper.ToObject<DuelCardInitFeature>(data[i].ToJson());
                if (feature != null)
                {
                    assetFeatures.Add(feature);
                }
            }
            else if (type == "DuelCardStatFeature")
            {
                AssetFeature feature = JsonMapper.ToObject<DuelCardStatFeature>(data[i].ToJson());
                if (feature != null)
                {
                    assetFeatures.Add(feature);
                }
            }
            else if (type == "AssetAttrProbFeature")
            {
                AssetFeature feature = JsonMapper.ToObject<AssetAttrProbFeature>(data[i].ToJson());
                if (feature != null)
                {
                    assetFeatures.Add(feature);
                }
            }
        }
    }

    /// <summary>
    /// Returns an entry from the first stat feature whose attribute matches, treating lv as
    /// 1-based: lv 3 reads stats[2]. Gives 0 when there are no features or no match. An lv outside
    /// 1..stats.Count makes the list indexer throw ArgumentOutOfRangeException.
    /// </summary>
    public int GetStat(string attribute, int lv)
    {
        if (assetFeatures == null)
            return 0;

        foreach (AssetFeature feature in assetFeatures)
        {
            if(feature._type == "DuelCardStatFeature")
            {
                DuelCardStatFeature statFeature = (DuelCardStatFeature)feature;
                if (statFeature.attribute == attribute)
                {
                    return statFeature.stats[lv-1];
                }
            }
        }

        return 0;
    }

    public bool HasAttribute(string attribute)
    {
        if (assetAttrs == null)
            return false;

        foreach (string s in assetAttrs)
        {
            if (s == attribute)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Only the first DuelCardInitFeature is consulted; the decision is delegated to the level info
    /// with its lvInfoId. Returns false when no such feature exists.
    /// </summary>
    public bool IsMaxLv(int currentLv)
    {
        if (assetFeatures == null)
            return false;

        foreach (AssetFeature feature in assetFeatures)
        {
            if (feature._type == "DuelCardInitFeature")
            {
                DuelCardInitFeature lvInfo = (DuelCardInitFeature)feature;
                return MetaInfoManager.Instance.GetMetaInfoLvInfo().IsMaxLv(lvInfo.lvInfoId, currentLv);
            }
        }

        return false;
    }

    public int GetLvCnt(int lv)
    {
        // Level 0 returns 0 without consulting the level info.
        if (lv == 0)
            return 0;

        if (assetFeatures == null)
            return 0;

        foreach (AssetFeature feature in assetFeatures)
        {
            if (feature._type == "DuelCardInitFeature")
            {
                DuelCardInitFeature lvInfo = (DuelCardInitFeature)feature;
                return MetaInfoManager.Instance.GetMetaInfoLvInfo().GetLvCnt(lvInfo.lvInfoId, lv);
            }
        }

        return 0;
    }

    public int GetNextLvCnt(int currentLv)
    {
        if (assetFeatures == null)
            return 0;

        foreach (AssetFeature feature in assetFeatures)
        {
            if (feature._type == "DuelCardInitFeature")
            {
                DuelCardInitFeature lvInfo = (DuelCardInitFeature)feature;
                return MetaInfoManager.Instance.GetMetaInfoLvInfo().GetNextLvCnt(lvInfo.lvInfoId, currentLv);
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns null when features were never set, but an empty list when they were set and none is
    /// a stat feature.
    /// </summary>
    public List<DuelCardStatFeature> GetStatFeatures()
    {
        if (assetFeatures == null)
            return null;

        List<DuelCardStatFeature> list = new List<DuelCardStatFeature>();

        foreach (AssetFeature feature in assetFeatures)
        {
            if (feature._type == "DuelCardStatFeature")
            {
                DuelCardStatFeature statFeature = (DuelCardStatFeature)feature;
                list.Add(statFeature);
            }
        }

        return list;
    }

    /// <summary>
    /// Adds up cnt over every AssetProb in every AssetAttrProbFeature; prob is not used. For
    /// example, entries with cnt 2 and 3 give 5.
    /// </summary>
    public int GetAssetProbCnt()
    {
        if (assetFeatures == null)
            return 0;

        int cnt = 0;
        foreach (AssetFeature feature in assetFeatures)
        {
            if (feature._type == "AssetAttrProbFeature")
            {
                AssetAttrProbFeature assetProbFeature = (AssetAttrProbFeature)feature;
                foreach (AssetProb assetProb in assetProbFeature.assets)
                {
                    cnt += assetProb.cnt;
                }
            }
        }

        return cnt;
    }

    /// <summary>
    /// Returns the first init feature's lvInfoId, or an empty string when there are no features or
    /// no init feature.
    /// </summary>
    public string GetLvInfoId()
    {
        if (assetFeatures == null)
            return string.Empty;

        foreach (AssetFeature feature in assetFeatures)
        {
            if (feature._type == "DuelCardInitFeature")
            {
                DuelCardInitFeature lvInfo = (DuelCardInitFeature)feature;
                return lvInfo.lvInfoId;
            }
        }

        return string.Empty;
    }
}

public class MetaInfoAsset : MetaInfo
{
    public Dictionary<string, MetaAsset> dictAsset = new Dictionary<string, MetaAsset>();

    /// <summary>
    /// The base constructor runs first. Each entry is parsed inside its own try, so a JsonException
    /// logs an error, skips that entry and lets the loop continue. A repeated assetCode makes Add
    /// throw ArgumentException, which this catch does not handle.
    /// </summary>
    public MetaInfoAsset(JsonData data) : base(data)
    {
        IDictionary dictionary = data;

        string strInfo = "info";
        if (AceUtil.Instance.IsArrayJsonData(data, dictionary, strInfo))
        {
            JsonData JDassetInfo = AceUtil.Instance.GetArrayJsonData(data, dictionary, strInfo);

            for (int i = 0; i < JDassetInfo.Count; i++)
            {
                try
                {
                    MetaAsset asset = JsonMapper.ToObject<MetaAsset>(JDassetInfo[i].ToJson());

                    IDictionary dictFeature = JDassetInfo[i];
                    JsonData JDassetFeature = AceUtil.Instance.GetArrayJsonData(JDassetInfo[i], dictFeature, "features");
                    if (JDassetFeature != null && JDassetFeature.IsArray)
                    {
                        asset.SetAssetFeatures(JDassetFeature);
                    }

                    // Entries with a null or empty assetCode are not stored, so they cannot be
                    // looked up later.
                    if (asset != null && !string.IsNullOrEmpty(asset.assetCode))
                    {
                        dictAsset.Add(asset.assetCode, asset);
                    }
                }
                catch (JsonException)
                {
                    UnityEngine.Debug.LogError("Asset Parsing Error");
                }
            }
        }
    }

    public MetaAsset GetAsset(string assetCode)
    {
        // Gives null for an unknown code. A null assetCode makes ContainsKey throw
        // ArgumentNullException.
        return dictAsset.ContainsKey(assetCode) ? dictAsset[assetCode] : null;
    }

    public string GetAssetImgPath(string assetCode)
    {
        string path = string.Empty;
        if (dictAsset.ContainsKey(assetCode))
        {
            path = dictAsset[assetCode].imgName;
        }

        // Turns a null imgName into an empty string, so callers get either an empty string or a
        // path, never null.
        return string.IsNullOrEmpty(path) ? string.Empty : path;
    }

    public string GetAssetName(string assetCode)
    {
        string name = string.Empty;
        if (dictAsset.ContainsKey(assetCode))
        {
            name = dictAsset[assetCode].name;
        }

        // Does the same for a null name, which also yields an empty string.
        return string.IsNullOrEmpty(name) ? string.Empty : name;
    }
}
