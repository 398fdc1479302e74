/*
 * Holds the local player's profile in one persistent object: name, kills, rank, two currency
 * balances, statistics, consumables and owned items. Values are kept in ObscuredInt. Several
 * changes are forwarded to PhpVersionTest, while the level is recomputed from kills on every
 * physics step. RankList maps each rank index to its kill threshold.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BB_Rank{
	public int rank;
	public string rank_desc;
	public int rank_expiriences;
}

[System.Serializable]
public class BB_PlayerItem{
	public string item_name;
	public string item_Idx;
	public int item_upgradeLevel;
}
	
[AddComponentMenu("Black Bird/Systems/BB_PlayerInfo")]
public class BB_PlayerInfo : MonoBehaviour {


	public static BB_PlayerInfo instance;
	public List<BB_Rank> RankList;
	public List<BB_PlayerItem> itemList;

	/// <summary>
	/// Indices into _money: 0 for standard money and 1 for gold.
	/// </summary>
	public const int BB_STANDARTMONEYTYPE = 0;
	public const int BB_GOLDMONEYTYPE = 1;
	public const int BB_MAXMONEY = 1000000;
	public const int BB_STANDARTMONEY = 1000;
	public const string BB_STANDARTNAME = "Player";
	public const int BB_STATKILLS = 0;

	public string lastEquip = string.Empty;

	private bool isModerator;
	private bool isVip;

	private string _nickName = BB_STANDARTNAME;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _kills;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _playerLevel = 0;
	
	/// <summary>
	/// Sized in Awake: two money slots, one statistic slot and two consumable slots. Other indices
	/// throw.
	/// </summary>
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] _money;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] _statistic;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] _consumableCnt;

	public List<string> _itemIdx;

	public int _moneyFromKill = 2;
	public int _goldFromKill = 0;
	public int _fragFromKill = 1;
	
	public const int moneyTransfer = 150;

	public bool _needToresetProfile = false;

	string cScene = string.Empty;
	
	void Awake()
	{
		// Keeps the first instance across scene loads and destroys any later copy.
		if (instance != null) {
			Destroy (gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad (transform.gameObject);
		
		_money = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[2];
		_statistic = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[1];
		_consumableCnt = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[2];
		_itemIdx = new List<string>();
	}
	
	public void SetName(string name)
	{
		_nickName = name;
	}

	public void SetKills(int kill)
	{
		_kills = kill;
	}

	public void SetConsumables(int cnt, int index=0)
	{
		_consumableCnt [index] = cnt;
	}

	public int GetConsumables(int type)
	{
		return _consumableCnt [type];
	}

	public bool CanUseConsumables(int type)
	{
		return _consumableCnt [type] > 0;
	}

	public void SpendConsumables(int type, int spendcnt=1)
	{
		// Decrements locally and reports the negative amount. Nothing stops the count from
		// dropping below zero.
		_consumableCnt [type] -= spendcnt;
		PhpVersionTest.I.SetConsumables (-spendcnt);
	}
	
	/// <summary>
	/// Runs every physics step. It recomputes the level from kills, and a balance of 999999 or more
	/// in either currency flags a profile reset and loads MainMenu once, until the reset is taken.
	/// </summary>
	void FixedUpdate()
	{
		StartScene ();

		for (int i = 0; i < 2; i++) {
			if(_money[i] >= 999999 && !_needToresetProfile) {
				_needToresetProfile = true;
				Application.LoadLevel("MainMenu");
			}
		}
	}

	public int GetMoney(int type=0)
	{
		return _money [type];
	}

	public void SetMoney(int cnt, int type=0)
	{
		// Values above BB_MAXMONEY are capped at 1000000. Negative values are stored as given.
		_money[type] = cnt;
		if(_money[type] > BB_MAXMONEY)
		{
			_money[type] = BB_MAXMONEY;
		}
	}

	public void SetStatistic(int cnt, int type=0)
	{
		_statistic [type] = cnt;
	}

	public int GetStatistic(int type=0)
	{
		return _statistic [type];
	}
	
	public string GetName()
	{
		return _nickName;
	}

	public int GetTransferPrice()
	{
		return moneyTransfer;
	}

	public void CheckOperation()
	{
		for (int i = 0; i < 2; i++) {
			// Checks both currencies and calls SetBan(1) for the first balance below zero or at
			// 999999 or more, then stops.
			if(_money[i] < 0 || _money[i] >= 999999) {
				PhpVersionTest.I.SetBan (1);
				return;
			}
		}
	}
	
	void StartScene()
	{
		_playerLevel = RecalculateLevel (_kills);
	}

	GameObject SceneView_GetObject(string name)
	{
		return GameObject.Find (name);
	}

	public void AddKillRewards(int frags, int money)
	{
		// With the defaults, 3 frags and 5 money send 10 money, 0 gold and 3 as the third value.
		int gold = frags * _fragFromKill;
		if (PhpVersionTest.I != null) {
			PhpVersionTest.I.SetProfile(money * _moneyFromKill, _goldFromKill, gold, 0);
		}
	}

	public void LoadNetworkProfile()
	{
		if (_needToresetProfile) {
		}
	}
	
	public bool IsMoreForThisLevel(int level, int expirience)
	{
		// Returns true when the experience exceeds this level's threshold. Returns false at the
		// last rank or beyond.
		if (level < RankList.Count - 1) {
			return RankList [level].rank_expiriences < expirience;
		} else {
			return false;	//max level reached
		}
	}

	public int RecalculateLevel(int _kills)
	{
		// Scans from the top rank down and returns the highest index whose threshold the kills
		// meet. With thresholds [0,10,50], 30 kills give rank 1. Kills below every threshold give
		// rank 0.
		for (int i = RankList.Count - 1; i >= 0; i--) 
		{
			if(_kills >= RankList[i].rank_expiriences)
			{
				return i;
			}
		}

		return 0; 	//default rank
	}
	
	public int GetNextLevel(int level)
	{
		// Caps at the last rank. With 5 ranks, level 3 gives 4 and level 4 stays 4.
		return Mathf.Clamp (level + 1, level, RankList.Count-1);
	}
	
	public Sprite GetRankIconSprite(int rank)
	{
		return Resources.Load<Sprite> ("RankIco/Rank" + rank);
	}
	
	public string GetRankDesc(int rank)
	{	
		return RankList [rank].rank_desc;
	}
	
	public int GetRankExpiriences(int rank)
	{
		// Out-of-range ranks are clamped to the first or last entry. GetRankDesc above does not
		// clamp.
		return RankList [Mathf.Clamp (rank, 0 , RankList.Count-1)].rank_expiriences;
	}

	public int GetRankExpiriencesMax()
	{//returns max values of levels
		// Returns the number of ranks, not a threshold.
		return RankList.Count;
	}
	
	//get player status on server
	public void SetModeratorStatus(bool mode)
	{
		isModerator = mode;
	}
	
	public bool GetModeratorStatus()
	{
		return isModerator;
	}
	
	public bool GetVIPStatus()
	{
		return isVip;
	}
	
	public int GetKills()
	{
		return _kills;
	}

	public int GetLevel()
	{
		return _playerLevel;
	}

	public int GetRankExpirincesNeed(int i)
	{
		// Caps only from above, so a negative index throws.
		return RankList [Mathf.Min(i,RankList.Count-1)].rank_expiriences;
	}

	public void AddBuyedItem(string item, int modify)
	{
		// Only positive levels are stored, and the item string serves as both id and name.
		if (modify > 0) {
			AddItem(item, item, modify);
		}
	}

	public void AddItem(string itemIdx, string itemName, int modify)
	{
		BB_PlayerItem newItem = new BB_PlayerItem ();
		newItem.item_Idx = itemIdx;
		newItem.item_upgradeLevel = modify;
		newItem.item_name = itemName;
		itemList.Add (newItem);
	}

	public void AddConsumables(string item, int cnt)
	{
		switch (item) {
		case "item_rkit":
			// Only "item_rkit" is handled. It overwrites consumable slot 0 rather than adding to
			// it.
			SetConsumables (cnt);
			break;

		}
	}

	public int FindBuyedItem(string item)
	{
		foreach (var playerItem in itemList) {
			// Matches either field and returns the first hit. Zero is returned for an unknown item
			// and for an item at level 0.
			if(playerItem.item_Idx == item || playerItem.item_name == item) {
				return playerItem.item_upgradeLevel;
			}
		}

		return 0;
	}

	public void FreeByedList()
	{
		itemList.Clear ();
	}

	public void SetLastEquip(string equip)
	{
		lastEquip = equip;
	}

	public string GetLastEquip()
	{
		// In online mode with Kostyl present, the profile's smx value is returned instead of the
		// locally stored one.
		if (GlobalSettings.DatabaseMode == DatabaseMode.ONLINE && Kostyl.I != null) {
			return Kostyl.profile_from_json.smx;
		}

		return lastEquip;
	}
	
	public GameObject GetGlobalPlayer()
	{
		// Uses the "Player" name constant as a tag. Every tagged object must have a VehShip, and
		// the first marked _isGlobalPlayer is returned.
		GameObject[] players = GameObject.FindGameObjectsWithTag(BB_STANDARTNAME);
		foreach (GameObject player in players) {
			Debug.Log("Player Found is: " + player.name);
			if(player.GetComponent<VehShip>()._isGlobalPlayer) {
				return player;
			}
		}
		return null;
	}

}
