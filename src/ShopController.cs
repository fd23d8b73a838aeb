/*
 * Runs in-app purchases. InAppStart creates one InAppPurchaser wired to this controller's success
 * and failure handlers, and BuyProductID asks it to buy a product. A store success is stored and
 * sent to the game server through PelveVioCMD.BuyProduct. The server's reply is parsed into an
 * ExchangeResult and the registered buy-result callback runs. Firebase AuthRefreshEnable is
 * switched off when a purchase starts and back on when the store fails or the server replies with
 * either success or error.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class InAppPurchaserError
{
    public UnityEngine.Purchasing.Product product;
    public UnityEngine.Purchasing.PurchaseFailureReason failureReason;

    /// <summary>
    /// The constructor does not set it, so it stays null unless other code fills it.
    /// </summary>
    public string errorCode;

    public InAppPurchaserError(UnityEngine.Purchasing.Product product, UnityEngine.Purchasing.PurchaseFailureReason failureReason)
    {
        this.product = product;
        this.failureReason = failureReason;
    }
}

/// <summary>
/// Flat record of one store purchase. Price and priceNumber are both strings, and only priceNumber
/// is parsed as a number.
/// </summary>
[Serializable]
public class PurchaseEvent
{
    public string productId;
    public string receipt;
    public string transactionID;
    public string payload;
    public string signature;
    public string price;
    public string priceNumber;
    public string name;
    public string isoCurrencyCode;
}

public class ShopController : MonoBehaviour
{
    private int _tryCnt = 0;

    private bool _bPause;
    private string _strInAppErrorCode = string.Empty;
    private InAppPurchaser _inAppPurchaser;
    private float _fTime;

    private ShopController.Callback _buyResultCallback;
    private ShopController.Callback _initializedCallback;

    /// <summary>
    /// The pending purchase: set by OnInAppBuySuccess, read by BuyProduct and ProcessProductBuy,
    /// and cleared after the server replies or the retry is cancelled.
    /// </summary>
    protected PurchaseEvent m_pInAppResult;

    protected InAppPurchaserError m_pInAppError;

    public delegate void Callback();

    public ExchangeResult BuyExchangeResult { get { return _buyExchangeResult; } }

    public void BuyProductID(string pid)
    {
        // Auth refresh stays disabled until OnInAppBuyFail, ProcessProductBuy or
        // ProcessProductBuyError turns it back on. InAppStart must have run first so that the
        // purchaser exists.
        FirebaseManager.Instance.AuthRefreshEnable = false;
        _inAppPurchaser.BuyProductID(pid);
    }

    public void SetBuyResultCallback(Callback callback)
    {
        _buyResultCallback = callback;
    }

    public void OnClickBuyProduct(string pid, bool isAccumulate = false)
    {
    }

    private int GetMileage()
    {
        return 0;
    }

    #region Buy Products

    private void OnBuyConfirm()
    {
        CheckBuyable();
    }

    private void CheckBuyable()
    {
    }

    private void ProcessCheckBuyable(JsonData data)
    {
    }

    private void BuyProductDummy()
    {
    }

    public void OnInAppBuySuccess(PurchaseEvent args)
    {
        Debug.LogError("**** ShopCommonLayer.OnInAppBuySuccess()");

        // Resets the retry count and keeps the purchase, so BuyProduct and a later retry through
        // onRetryProductBuyClick can send it.
        _tryCnt = 0;

        m_pInAppResult = args;

        BuyProduct();
    }

    private void BuyProduct()
    {
        Debug.Log("BuyProduct()");

        // Sends nothing when no purchase is pending, for example after a server reply has cleared
        // it.
        if (m_pInAppResult != null)
        {
            string productId = m_pInAppResult.productId;
            string payload = m_pInAppResult.payload;
            string purchaseSignature = m_pInAppResult.signature;
            string isoCurrencyCode = m_pInAppResult.isoCurrencyCode;
            string price = m_pInAppResult.price;

            Debug.Log("<<--- ShopCommonLayer.BuyProduct()!!!");
            Debug.Log("productId = " + productId);
            Debug.Log("receipt = " + m_pInAppResult.receipt);
            Debug.Log("payload = " + payload);
            Debug.Log("transactionID = " + m_pInAppResult.transactionID);
            Debug.Log("signature = " + purchaseSignature);
            Debug.Log("currencyCode = " + isoCurrencyCode);
            Debug.Log("price = " + price);

            // The server call runs as a coroutine on this MonoBehaviour, and its reply arrives in
            // ProcessProductBuy or ProcessProductBuyError.
            StartCoroutine(PelveVioCMD.Instance.BuyProduct(productId, payload, purchaseSignature, isoCurrencyCode, price, ProcessProductBuy, ProcessProductBuyError));
        }
    }

    public void OnInAppBuyFail(InAppPurchaserError inAppPurchaserError)
    {
        Debug.LogError("****ShopLimitProductLayer.OnInAppBuyFail() errorCode : " + inAppPurchaserError.errorCode);
        FirebaseManager.Instance.AuthRefreshEnable = true;
    }

    private void ProcessProductBuy(JsonData data)
    {
        Debug.Log("------ProcessProductBuy()");

        // FinishBuy is called only on this server-success path, after the reply arrives.
        _inAppPurchaser.FinishBuy();
        FirebaseManager.Instance.AuthRefreshEnable = true;

        JsonData node = AceUtil.Instance.GetNodeJsonData(data, data, "result");
        List<ExchangeResult> results = new List<ExchangeResult>();

        // Each entry of result.takeResults becomes an ExchangeResult, with its useResults array
        // attached when present; entries that fail to map are skipped. Only the first parsed entry
        // is kept, or null when none parse.
        JsonData array = AceUtil.Instance.GetArrayJsonData(node, node, "takeResults");
        if (array != null && array.IsArray)
        {
            for (int i = 0; i < array.Count; i++)
            {
                try {
                    var exchangeResult = JsonMapper.ToObject<ExchangeResult>(array[i].ToJson());
                    JsonData features = AceUtil.Instance.GetArrayJsonData(array[i], array[i], "useResults");
                    if (features != null && features.IsArray)
                    {
                        exchangeResult.SetAssetFeatures(features);
                    }
                    results.Add(exchangeResult);
                }
                catch (JsonException) {
                } 
            }
        }
        _buyExchangeResult = results.Count > 0 ? results[0] : null;

        float purchasePrice = 0.0f;
        // The parse result and the number are only logged; the purchase is traced with the raw
        // priceNumber string.
        bool result = float.TryParse(m_pInAppResult.priceNumber, out purchasePrice);
        Debug.Log("-----------toast event "+ purchasePrice +"-"+ m_pInAppResult.productId + "-"+result);
        ToastManager.Instance.TracePurchase(m_pInAppResult.productId, m_pInAppResult.priceNumber, m_pInAppResult.isoCurrencyCode);

        // Cleared before the callback, so BuyProduct sends nothing if it is called again for this
        // purchase.
        m_pInAppResult = null;

        if (_buyResultCallback != null)
        {
            _buyResultCallback();
        }
    }

    private bool ProcessProductBuyError(string errorCode, JsonData errorParams)
    {
        Debug.Log("-----------ProcessProductBuyError()");

        FirebaseManager.Instance.AuthRefreshEnable = true;
        m_pInAppResult = null;
        // Unlike the success path, FinishBuy is not called here.
        return true;
    }

    private void onRetryProductBuyClick()
    {
        BuyProduct();
    }

    private void onCancelProductBuyClick()
    {
        _tryCnt = 0;
        m_pInAppResult = null;
    }

    public void InAppStart(List<string> pids, InAppPurchaser.InitializedCallback OnInitialized)
    {
        Debug.Log("InAppStart()");
        // Only the first call creates and initializes the purchaser; later calls invoke
        // OnInitialized at once, and the new pid list is not used.
        if (_inAppPurchaser == null)
        {
            Debug.Log("_inAppPurchaser == null");
            _inAppPurchaser = new InAppPurchaser();
            _inAppPurchaser.Init(pids, OnInitialized, new InAppPurchaser.SuccessCallback(OnInAppBuySuccess), new InAppPurchaser.ErrorCallback(OnInAppBuyFail));
        }
        else
        {
            OnInitialized();
        }
    }

    #endregion

    #region MonoBehaviour

    string _authCode;
    string _facTradeSeq;

    /**
     * 구매에 대한 결과
     */ 
    private ExchangeResult _buyExchangeResult;

    private void RecordInApp()
    {   
    }

    void OnDestroy()
    {
        _inAppPurchaser =  null;
    }

    void OnApplicationPause(bool isPause)
    {
        _bPause = isPause;
    }


    void Start()
    {
    }

    void Update()
    {
        // Counts _fTime down by the frame time and clamps it at zero.
        if (_fTime > 0)
        {
            _fTime -= Time.deltaTime;
            if (_fTime <= 0)
                _fTime = 0f;
        }

        // While not paused, any stored in-app error code is cleared every frame.
        if (!_bPause)
        {
            if (_strInAppErrorCode != string.Empty)
            {
                _strInAppErrorCode = string.Empty;
            }
        }
    }

    #endregion
}
