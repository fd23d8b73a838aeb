/*
 * Shows the price of a purchase in AP or cash, picking the currency case from the given asset
 * code.
 */
using UnityEngine;
using LitJson;

public class PopupShopBuy : UIFullScreenPopup
{
    [SerializeField] private AceSwitch _switchBuy;

    [SerializeField] private UILabel _lbPriceCash;
    [SerializeField] private UILabel _lbPriceAp;

    public static void Create(string assetCode, int cnt, bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupShopBuy", isAccumulate, hasDimmedLayer, delegate (GameObject goPopup) {
            PopupShopBuy popup = goPopup.GetComponent<PopupShopBuy>();
            popup.SetInfo(assetCode, cnt);
        });
    }

    /// <summary>
    /// The asset code is matched as a substring, with AP checked first. A code containing neither
    /// leaves the switch and both labels untouched.
    /// </summary>
    public void SetInfo(string assetCode, int cnt)
    {
        // assetCode
        if (assetCode.Contains(GameConstant.apAssetCode))
        {
            _switchBuy.SetCase("ap");
            string format = _lbPriceAp.GetComponent<AceLabelParser>().GetLabelFormat();
            // A non-empty label format from the AceLabelParser gets the count inserted with
            // string.Format; otherwise the count is shown with comma grouping.
            if (format != string.Empty)
            {
                _lbPriceAp.text = string.Format(format, cnt);
            }
            else
            {
                _lbPriceAp.text = AceUtil.Instance.ConvertComma(cnt);
            }
        }
        else if (assetCode.Contains(GameConstant.cashAssetCode))
        {
            _switchBuy.SetCase("cash");
            string format = _lbPriceCash.GetComponent<AceLabelParser>().GetLabelFormat();
            if (format != string.Empty)
            {
                _lbPriceCash.text = string.Format(format, cnt);
            }
            else
            {
                _lbPriceCash.text = AceUtil.Instance.ConvertComma(cnt);
            }
        }      
    }
}
