/// <summary>
/// One login reward of gameConstants: the asset it gives and the exchange that takes it.
/// </summary>
public class AssetExchange
{
	public string assetCode;
	public string exchangeId;
}
