/*
 * Shapes a purchase result: market code, exchange and product ids, the take results, and a log
 * holding the transaction id.
 */
using LitJson;

public class ProductInfo
{
	public ProductResult result;	
}

public class ProductResult
{
	public ProductLog log;
	public string marketCode;
	public string exchangeId;
	public string productId;
	public ExchangeResult takeResults;
}

public class ProductLog
{
	public string transactionId;
	public string productId;
}
