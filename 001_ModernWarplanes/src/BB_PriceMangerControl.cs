using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prices a gold-to-money transfer. The shown cost is gold times the transfer price, so 4 gold
/// costs 600.
/// </summary>
public class BB_PriceMangerControl : MonoBehaviour {

	public Text GoldInput;
	public Text Money;
	public Button TransferButton;
	string systemSymbols = "1234567890";
	public int transferMoneyCfc = 150;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		ManageInput (GoldInput);

		OnSubmit ();
	}
	
	/// <summary>
	/// Returns the 1-based position of the first character that is not a digit. Empty or all-digit
	/// text returns 0.
	/// </summary>
	int Check(string txt)
	{
		
		string toCheck = txt;
		
		for (int c = 0; c < toCheck.Length; c++) {
			if(!CheckSymbol(toCheck[c].ToString())) {
				return c + 1;
			}
		}
		
		return 0;
	}
	
	bool CheckSymbol(string s)
	{
		for (int c = 0; c < systemSymbols.Length; c++) {
			if (systemSymbols[c].ToString() == s) {
				return true;
			}
		}
		
		return false;
	}
	
	void ManageInput(Text Input)
	{
		if (Input.text.Length > 0) 
		{
			int offset = Check(Input.text);
			if(offset > 0) {
				Input.text = Input.text.Remove(offset - 1, 1);
			}
		}
	}

	/// <summary>
	/// Runs every frame from Update. Text that is not a number in int range offers no transfer;
	/// the price is counted in long, so more than 14316557 gold still shows its whole cost.
	/// </summary>
	public void OnSubmit()
	{
		int gold;
		if (int.TryParse (GoldInput.text, out gold)) {
			long priceperGold = (long)gold * BB_PlayerInfo.instance.GetTransferPrice ();
			Debug.Log ("OnSubmit: " + gold);

			if(TransferButton != null) {
				TransferButton.gameObject.SetActive (CheckMoney());
			}

			Money.text = priceperGold.ToString ();
		} else {
			this.TransferButton.gameObject.SetActive (false);
		}
	}

	bool CheckMoney()
	{
		int gold = System.Convert.ToInt32 (GoldInput.text);
		// The transfer is allowed only for a positive amount no larger than the gold balance
		// (money type 1).
		return BB_PlayerInfo.instance.GetMoney(BB_PlayerInfo.BB_GOLDMONEYTYPE) >= gold && gold > 0;
	}

	public void TransferProcess()
	{
		if (CheckMoney ()) {
			Debug.Log ("TransferProcess");

			int gold = System.Convert.ToInt32 (GoldInput.text);
			int priceperGold = gold * BB_PlayerInfo.instance.GetTransferPrice ();

			BB_RequestOperator.instance.StartOperator();
			// Sends the money gained and the gold spent, so 4 gold becomes 600 money and -4 gold.
			PhpVersionTest.I.ConvertMoney(priceperGold, -gold);
		}
	}
}
