/*
 * Price cells for stat upgrades: for slot i, SetStatParamets shows the money price, the gold
 * price, or, when ok, only the OK mark.
 */
using UnityEngine;

using UnityEngine.UI;

public class UIStatPrice : MonoBehaviour 
{
	public GameObject Stat;
	public GameObject[] StatMoney;
	public GameObject[] StatGold;
	public Text[] StatPriceMoney;
	public Text[] StatPriceGold;
	public Text[] StatPriceOk;
	public int CurParametr;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void SetStatParamets(int i, int money, int gold, bool ok)
	{
		if (money > 0)
		{
			StatPriceMoney[i].text = money.ToString();
			StatGold[i].SetActive (false);
		}
		// Later checks override earlier ones: with money and gold both positive only the gold
		// badge shows, ok hides both, and with both zero neither shows.
		StatMoney[i].SetActive(money > 0);

		if (gold > 0)
		{
			StatPriceGold[i].text = gold.ToString();
			StatMoney[i].SetActive (false);
		}
		StatGold[i].SetActive(gold > 0);

		if (ok)
		{
			StatGold[i].SetActive(false);
			StatMoney[i].SetActive(false);
		}
		StatPriceOk[i].gameObject.SetActive(ok);
	}
}
