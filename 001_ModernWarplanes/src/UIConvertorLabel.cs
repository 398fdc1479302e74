/*
 * Sets up a currency conversion label and starts purchases or conversions from its configured
 * function.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConvertorLabel : MonoBehaviour {
    public Text _converFromLabel;
    public Text _converToLabel;
    public int _convertFrom1 = 1;
    public int _convertTo1 = 1;
    public string _convertFunc = "toGold";
	public string ConvertFuncPhp = "goldcoint10";
    public float _timeOut = 20f;
    public bool GoldConvertor;

    void Start() {
		Debug.Log (ConvertFuncPhp);
		PaymentsItemInfo info = SocialNetwork.GetPaymentsItemInfo (ConvertFuncPhp);
		Debug.Log("WORX");
		_converFromLabel.text = _convertFrom1.ToString();
        // In gold convertor mode, the "to" label shows the price of the payment item looked up by
        // ConvertFuncPhp; otherwise it shows _convertTo1.
        _converToLabel.text = (GoldConvertor) ? (info.price.ToString()) : (_convertTo1.ToString());
    }

    void Update() {
    }

	/// <summary>
	/// Except under OdnoklassnikiAPI, it starts the request operator before opening the dialog and
	/// ends it in the callback, whatever the status. A successful payment reloads the profile.
	/// </summary>
	public void ShowPayment(string itemId) {	
		if (SocialNetwork.GetAPI () as OdnoklassnikiAPI == null) {
			BB_RequestOperator.instance.StartOperator ();
		}
		Kostyl.CancelFullScreenForPopup ();
		SocialNetwork.Instance.ShowPaymentsDialog(GoodsDB.Instance.GetByItemId(itemId), t => {
			if (t == PaymentsDialogStatus.Success) {
				PhpVersionTest.I.GetProfile (string.Empty, true);
			}
			if (SocialNetwork.GetAPI () as OdnoklassnikiAPI == null) {
				BB_RequestOperator.instance.EndOperator ();
			}
			return;
		});
	}

    /// <summary>
    /// The Gold ids pass straight to ShowPayment. "toMoney" runs only when the gold balance is at
    /// least _convertFrom1, passing the target amount and the negated source amount; with 10 and
    /// 100 this calls ConvertMoney(100, -10). Any other value does nothing.
    /// </summary>
    public void BuyGolds() {
        Debug.Log("BuyGolds: " + _convertFunc);
        switch(_convertFunc)
        {
            case "Gold1":
				ShowPayment("Gold1");
                break;
            case "Gold7":
				ShowPayment("Gold7");
                break;
            case "Gold15":
				ShowPayment("Gold15");
                break;
            case "Gold100":
				ShowPayment("Gold100");
                break;
            case "Gold250":
				ShowPayment("Gold250");
                break;
            case "toMoney":
                if (BB_PlayerInfo.instance.GetMoney(BB_PlayerInfo.BB_GOLDMONEYTYPE) >= _convertFrom1)
                {
                    BB_RequestOperator.instance.StartOperator();
                    PhpVersionTest.I.ConvertMoney(_convertTo1, -_convertFrom1);
                }
                break;
            default:
                break;
        }
    }   
} 
