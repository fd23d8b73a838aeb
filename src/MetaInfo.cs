/*
 * Base for metadata tables. It reads the key and hash strings from a JSON object before a subclass
 * parses its own info array.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class MetaInfo
{
	public string key;
	public string hash;

	public MetaInfo()
	{
		
	}

	public MetaInfo(JsonData data)
	{
		IDictionary jd = data;

		key = AceUtil.Instance.GetStringJsonData(data, jd, "key");
		hash = AceUtil.Instance.GetStringJsonData(data, jd, "hash");
	}
}
