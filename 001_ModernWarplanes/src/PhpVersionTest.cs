/*
 * A single persistent MonoBehaviour that talks to a web backend over HTTP form posts for the
 * player's profile, leaderboard, fleets, purchases and settings. Each request method builds a
 * WWWForm with the user id, a fresh random number and an MD5 of the dash-joined values ending in
 * hashKey, then starts WaitingForResponse. That coroutine waits for the reply and passes the raw
 * text, the script name and the same random number to the matching On… handler. Php_Start waits
 * for the social network user, logs in and fetches the profile. OnGetProfile checks the reply's
 * hash and echoed random number, stores it in Kostyl and feeds the bought items to BB_PlayerInfo,
 * while other handlers mostly notify UI objects through SendMessage.
 */
using System;
using System.Collections;
using System.Text;

public class PhpVersionTest : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// The one live instance, set by the first Awake to run; later copies destroy themselves.
	/// </summary>
	public static PhpVersionTest I;

	/// <summary>
	/// db_url picks one of these two protocol prefixes and always appends baseUrl.
	/// </summary>
	public static string SecureProtocol = "https://";
	public static string Protocol = "http://";
	public static string baseUrl = "game-backend.example/blackbird/";

	/// <summary>
	/// Sent with every request and used as the first segment of every hash; PerformLogin sets it
	/// and OnGetProfile replaces it with the uid the server returns.
	/// </summary>
	public String uid = String.Empty;
	String SN = "vk";

	/// <summary>
	/// Always the last segment of each MD5 input, both when signing requests and when checking the
	/// profile reply.
	/// </summary>
	public string hashKey = "HASH_KEY_PLACEHOLDER";

	/// <summary>
	/// NonSerialized keeps Unity from saving it with the object, so each run starts false until
	/// PerformLogin sets it.
	/// </summary>
	[NonSerialized]
	public bool
		logged_in = false;

	/// <summary>
	/// When true in a built player, Php_Start skips the social network wait and login and goes
	/// straight to the profile request with whatever uid is set. In the editor the wait always
	/// happens.
	/// </summary>
	public bool DbgMode = false;

	/// <summary>
	/// FindPlayer clears this and OnFindPlayer fills it with the raw reply, including an "incorrect
	/// hash" reply, so empty means no answer has arrived yet.
	/// </summary>
	public string FindResponce = String.Empty;

	/// <summary>
	/// Decremented after each verified profile reply and clamped so it never drops below zero.
	/// </summary>
	public int getprofile_counter = 0;

	/// <summary>
	/// Becomes true only after a profile reply passes both the hash and the random-number checks.
	/// </summary>
	[NonSerialized]
	public bool
		profile_loaded = false;
	/// <summary>
	/// Set when the loaded profile has a non-empty nick. OnSetNick and OnSetSMX also set it,
	/// whatever the server replied.
	/// </summary>
	public bool profile_isRegistred = false;
	/// <summary>
	/// Set by OnGetProfile on a ban flag or on values at or above the limits there; nothing in this
	/// class clears it.
	/// </summary>
	public bool profile_banned = false;

	/// <summary>
	/// Uses HTTPS unless URL params are set and the network is not on HTTPS. For example, IsHttps
	/// false with IsUrlParamsIsSet false still gives SecureProtocol + baseUrl.
	/// </summary>
	private string db_url { get { return SocialNetwork.IsHttps || !SocialNetwork.IsUrlParamsIsSet ? SecureProtocol + baseUrl : Protocol + baseUrl; } }

	public void Awake()
	{
		if (I != null)
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		I = this;
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		// Clearing the parent leaves the object at the root of the hierarchy.
		transform.parent = null;
	}

	public void Start()
	{
		// Starting the coroutine by name means StopCoroutine("Php_Start") can stop it.
		StartCoroutine("Php_Start");
	}

	/// <summary>
	/// Only records the id and the flag; no request is sent here.
	/// </summary>
	public void PerformLogin(string _uid)
	{
		uid = _uid;
		logged_in = true;
	}

	IEnumerator Php_Start()
	{
		// Skipped only for a debug build outside the editor. Each loop yields one frame at a time
		// until its condition holds.
		if (!DbgMode || 
			UnityEngine.Application.isEditor)
		{
			while (SocialNetwork.Status != SocialAPIStatus.Initialized) 
				yield return null;

			while (SocialNetwork.Instance.CurrentUser == null) 
				yield return null;

			// The login has to complete before GetProfile, because the form and hash both read
			// uid.
			PerformLogin(SocialNetwork.Instance.CurrentUser.UserIdWidthPrefix);
		}

		// In offline mode the coroutine ends without any network call.
		if (GlobalSettings.DatabaseMode == DatabaseMode.OFFLINE)
			yield break;

		// An empty nick means no nickname field is sent; true adds the bonus field.
		GetProfile(String.Empty, true);
	}

	/// <summary>
	/// The hash covers only uid and rnd, so the optional nickname and bonus fields are not part of
	/// it.
	/// </summary>
	public void GetProfile(string nick, bool isCheckBonus)
	{
		if (GlobalSettings.DatabaseMode == DatabaseMode.OFFLINE)
			return;

		UnityEngine.WWWForm form = new UnityEngine.WWWForm();

		form.AddField("user_id", uid);

		if (nick != String.Empty)
		{
			form.AddField("nickname", nick);
		}
		if (isCheckBonus)
		{
			form.AddField("bonus", 1);
		}
		form.AddField("sn", SN);
		// rnd is also passed to the coroutine as the expected value, so OnGetProfile can compare
		// it with the rnd the server echoes.
		int rnd = GetRandomValue();

		form.AddField("rnd", rnd);
		// With uid "42" and rnd 1234, the MD5 input is "42-1234-" followed by hashKey.
		form.AddField("hash", Md5.Md5Sum(uid + "-" + rnd + "-" + hashKey));

		StartCoroutine(WaitingForResponse(new UnityEngine.WWW(db_url + "getprofile4.php", form), OnGetProfile, "getprofile4.php", rnd));
	}

	/// <summary>
	/// The int overload of Random.Range excludes the upper bound, so values run from 0 to 65499.
	/// </summary>
	public static int GetRandomValue()
	{
		return UnityEngine.Random.Range(0, 65500);
	}

	void OnGetProfile(string response, string request_name, int real_rnd)
	{
		if (UnityEngine.Application.isEditor)
			UnityEngine.Debug.Log("RESPONSE: " + response);

		// This reply is plain text, not JSON, so it has to be caught before deserializing.
		if (response == "incorrect hash")
		{
			DebugResponse(response, request_name, real_rnd);
			return;
		}

		var result = JsonFx.Json.JsonReader.Deserialize<ProfileFromServer>(response);

		// int.Parse throws on a missing or non-numeric rnd, which ends the handler before any
		// state changes.
		int client_responceRandom = int.Parse(result.rnd);
		string server_responceHash = result.responseHash;

		UnityEngine.Debug.Log(I.uid + " / " + result.uid);
		// This order and set of fields must match what the server hashes. Only the fields listed
		// here take part, and any change to order or membership makes every reply fail the check.
		string realHash = Md5.Md5Sum(
			result.uid + "-" +
			result.money + "-" +
			result.gold + "-" +
			result.item_c_ch + "-" +
			result.item_c_xa + "-" +
			result.item_c_su27 + "-" +
			result.item_c_yf23 + "-" +
			result.item_c_f22 + "-" +
			result.item_c_f35 + "-" +
			result.item_c_su + "-" +
			result.item_c_f117 + "-" +
			result.item_c_f184 + "-" +
			result.item_c_pakfa + "-" +
			result.item_h_m201 + "-" +
			result.item_h_m301 + "-" +
			result.item_h_atw + "-" +
			result.item_h_at1 + "-" +
			result.item_h_gau16 + "-" +
			result.item_h_hf1 + "-" +
			result.item_h_stg + "-" +
			result.item_h_tpst + "-" +
			result.item_h_clr_r + "-" +
			result.item_h_clr_b + "-" +
			result.item_h_clr_camo1 + "-" +
			result.item_h_clr_yel + "-" +
			result.rnd + "-" +
			hashKey
		);

		// On a mismatch the reply is logged and dropped; neither Kostyl nor the flags change.
		if (realHash == server_responceHash)
		{
			UnityEngine.Debug.Log("hash OK! " + UnityEngine.Time.time);
		}
		else
		{
			UnityEngine.Debug.Log("hash ERROR! real_hash: " + realHash + ", server_hash: " + server_responceHash + " " + UnityEngine.Time.time);
			DebugResponse(response, request_name, real_rnd);
			return;
		}

		// The echoed rnd ties the reply to this request; a mismatch is dropped the same way.
		if (real_rnd == client_responceRandom)
		{
			UnityEngine.Debug.Log("rnd OK! " + UnityEngine.Time.time);
		}
		else
		{
			UnityEngine.Debug.Log("rnd ERROR! real_rnd: " + real_rnd + ", server_rnd: " + client_responceRandom + UnityEngine.Time.time);
			DebugResponse(response, request_name, real_rnd);
			return;
		}

		// The ban flag does not stop loading: the profile is still stored and parsed below. For
		// example, gold 9999 sets it even when status_ban is 0.
		if (result.status_ban == 1 || result.money >= 999999 || result.gold >= 9999)
		{
			UnityEngine.Debug.Log("YOU BANNED");
			profile_banned = true;
		}

		UnityEngine.Debug.Log("getprofile! uid: " + result.uid + ", gold: " + result.gold);
		// This must be stored before ParseByedItems, which reads every item from it.
		Kostyl.profile_from_json = result;

		ParseByedItems();

		// From here on, requests and hashes use the server's uid.
		uid = Kostyl.profile_from_json.uid;
		profile_loaded = true;
		if (!String.IsNullOrEmpty(Kostyl.profile_from_json.nick))
		{
			profile_isRegistred = true;
		}

		getprofile_counter--;
		if (getprofile_counter < 0)
		{
			getprofile_counter = 0;
		}
	}

	/// <summary>
	/// Signs uid and rnd like GetProfile but sends no sn field.
	/// </summary>
	public void GetLeads()
	{
		UnityEngine.Debug.Log("GetLeads");

		UnityEngine.WWWForm form = new UnityEngine.WWWForm();

		form.AddField("user_id", uid);
		int rnd = GetRandomValue();
		form.AddField("rnd", rnd);

		form.AddField("hash", Md5.Md5Sum(uid + "-" + rnd + "-" + hashKey));

		StartCoroutine(WaitingForResponse(new UnityEngine.WWW(db_url + "leads50.php", form), OnGetLeads, "leads50.php", rnd));
	}

	void OnGetLeads(string response, string request_name, int real_rnd)
	{
		UnityEngine.Debug.Log("OnGetLeads");
		if (UnityEngine.Application.isEditor)
			UnityEngine.Debug.Log("RESPONSE: " + response);

		// Entries are copied by index, so Kostyl.leads_from_json must hold at least as many slots
		// as the reply. Slots past the reply's length keep their earlier values.
		LeadsFromServer[] result = JsonFx.Json.JsonReader.Deserialize<LeadsFromServer[]>(response);
		for (int i = 0; i < result.Length; i++)
		{
			Kostyl.leads_from_json[i] = result[i];
		}

		// DontRequireReceiver stops Unity from logging an error when no component handles the
		// message.
		if (BB_Customizer.instance != null)
		{
			BB_Customizer.instance.SendMessage("OnGetLeaders", UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}

	public void CreateFleet(string fleetName)
	{
		UnityEngine.Debug.Log("CreateFleet: " + fleetName);

		UnityEngine.WWWForm form = new UnityEngine.WWWForm();

		// The user id is sent under the fleet_id field name.
		form.AddField("fleet_id", uid);
		form.AddField("name", fleetName);

		int rnd = GetRandomValue();
		form.AddField("rnd", rnd);

		form.AddField("hash", Md5.Md5Sum(uid + "-" + rnd + "-" + hashKey));

		StartCoroutine(WaitingForResponse(new UnityEngine.WWW(db_url + "createfleet.php", form), OnCreateFleet, "createfleet.php", rnd));
	}

	/// <summary>
	/// The reply text is not inspected, so OnFleetCreated is sent even for an "incorrect hash"
	/// reply.
	/// </summary>
	void OnCreateFleet(string response, string request_name, int real_rnd)
	{
		UnityEngine.Debug.Log("OnCreateFleet");
		if (UnityEngine.Application.isEditor)
			UnityEngine.Debug.Log("RESPONSE: " + response);

		if (BB_Customizer.instance != null)
		{
			// Without DontRequireReceiver, Unity logs an error if nothing on that object handles
			// OnFleetCreated.
			BB_Customizer.instance.SendMessage("OnFleetCreated");
		}
	}

	public void GetFleets()
	{
		UnityEngine.Debug.Log("GetFleets: ");

		UnityEngine.WWWForm form = new UnityEngine.WWWForm();

		form.AddField("fleet_id", uid);
		int rnd = GetRandomValue();

		form.AddField("rnd", rnd);

		form.AddField("hash", Md5.Md5Sum(uid + "-" + rnd + "-" + hashKey));

		UnityEngine.Debug.Log("REQUEST: getprofile, uid: " + uid + ", rnd: " + rnd);
		StartCoroutine(WaitingForResponse(new UnityEngine.WWW(db_url + "getfleet.php", form), OnGetFleets, "getfleet.php", rnd));
	}

	void OnGetFleets(string response, string request_name, int real_rnd)
	{
		UnityEngine.Debug.Log("OnGetFleets");
		if (UnityEngine.Application.isEditor)
			UnityEngine.Debug.Log("RESPONSE: " + response);

		// The whole deserialized object replaces the previous Kostyl.fleets_from_json.
		var result = JsonFx.Json.JsonReader.Deserialize<FleetsFromServer>(response);
		Kostyl.fleets_from_json = result;

		if (BB_FleetSystem.instance != null)
		{
			BB_FleetSystem.instance.SendMessage("OnFleetUpdate");
		}
	}

	/// <summary>
	/// Clears BB_PlayerInfo's bought list first, so repeated profile loads do not pile up entries.
	/// It then adds one entry per item field, using the field name as the key.
	/// BB_PlayerInfo.instance must exist, since it is used without a null check.
	/// </summary>
	void ParseByedItems()
	{
		BB_PlayerInfo.instance.FreeByedList();

		BB_PlayerInfo.instance.AddBuyedItem("item_c_ch", Kostyl.profile_from_json.item_c_ch);
		BB_PlayerInfo.instance.AddBuyedItem("item_c_xa", Kostyl.profile_from_json.item_c_xa);
		BB_PlayerInfo.instance.AddBuyedItem("item_c_su27", Kostyl.profile_from_json.item_c_su27);
		BB_PlayerInfo.instance.AddBuyedItem("item_c_yf23", Kostyl.profile_from_json.item_c_yf23);
		BB_PlayerInfo.instance.AddBuyedItem("item_c_f22", Kostyl.profile_from_json.item_c_f22);
		BB_PlayerInfo.instance.AddBuyedItem("item_c_f35", Kostyl.profile_from_json.item_c_f35);
		BB_PlayerInfo.instance.AddBuyedItem("item_c_su", Kostyl.profile_from_json.item_c_su);
		BB_PlayerInfo.instance.AddBuyedItem("item_c_f117", Kostyl.profile_from_json.item_c_f117);
		BB_PlayerInfo.instance.AddBuyedItem("item_c_f184", Kostyl.profile_from_json.item_c_f184);
		BB_PlayerInfo.instance.AddBuyedItem("item_c_pakfa", Kostyl.profile_from_json.item_c_pakfa);

		BB_PlayerInfo.instance.AddBuyedItem("item_c_x12", Kostyl.profile_from_json.item_c_x12);
		BB_PlayerInfo.instance.AddBuyedItem("item_c_x12b", Kostyl.profile_from_json.item_c_x12b);

		BB_PlayerInfo.instance.AddBuyedItem("item_h_m201", Kostyl.profile_from_json.item_h_m201);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_m2013", Kostyl.profile_from_json.item_h_m2013);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_m301", Kostyl.profile_from_json.item_h_m301);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_m401", Kostyl.profile_from_json.item_h_m401);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_atw", Kostyl.profile_from_json.item_h_atw);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_atw2", Kostyl.profile_from_json.item_h_atw2);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_at1", Kostyl.profile_from_json.item_h_at1);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_at2", Kostyl.profile_from_json.item_h_at2);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_gau16", Kostyl.profile_from_json.item_h_gau16);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_gaud", Kostyl.profile_from_json.item_h_gaud);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_gaudp", Kostyl.profile_from_json.item_h_gaudp);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_x1", Kostyl.profile_from_json.item_h_x1);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_x2", Kostyl.profile_from_json.item_h_x2);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_x3", Kostyl.profile_from_json.item_h_x3);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_gauh", Kostyl.profile_from_json.item_h_gauh);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_gauss", Kostyl.profile_from_json.item_h_gauss);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_rail", Kostyl.profile_from_json.item_h_rail);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_hf1", Kostyl.profile_from_json.item_h_hf1);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_stg", Kostyl.profile_from_json.item_h_stg);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_stg2", Kostyl.profile_from_json.item_h_stg2);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_stg3", Kostyl.profile_from_json.item_h_stg3);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_tpst", Kostyl.profile_from_json.item_h_tpst);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_tpst2", Kostyl.profile_from_json.item_h_tpst2);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_tpst3", Kostyl.profile_from_json.item_h_tpst3);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_m2", Kostyl.profile_from_json.item_h_m2);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_m3", Kostyl.profile_from_json.item_h_m3);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_m4", Kostyl.profile_from_json.item_h_m4);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_f1", Kostyl.profile_from_json.item_h_f1);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_ax4", Kostyl.profile_from_json.item_h_ax4);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_r1", Kostyl.profile_from_json.item_h_r1);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_r2", Kostyl.profile_from_json.item_h_r2);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_c12", Kostyl.profile_from_json.item_h_c12);

		BB_PlayerInfo.instance.AddBuyedItem("item_a_sr", Kostyl.profile_from_json.item_a_sr);
		BB_PlayerInfo.instance.AddBuyedItem("item_a_sr2", Kostyl.profile_from_json.item_a_sr2);
		BB_PlayerInfo.instance.AddBuyedItem("item_a_ik2", Kostyl.profile_from_json.item_a_ik2);

		BB_PlayerInfo.instance.AddBuyedItem("item_h_clr_r", Kostyl.profile_from_json.item_h_clr_r);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_clr_b", Kostyl.profile_from_json.item_h_clr_b);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_clr_camo1", Kostyl.profile_from_json.item_h_clr_camo1);
		BB_PlayerInfo.instance.AddBuyedItem("item_h_clr_yel", Kostyl.profile_from_json.item_h_clr_yel);
		BB_PlayerInfo.instance.AddBuyedItem("item_c_clr_ak", Kostyl.profile_from_json.item_c_clr_ak);
		BB_PlayerInfo.instance.AddBuyedItem("item_yf23_clr_b", Kostyl.profile_from_json.item_yf23_clr_b);
		BB_PlayerInfo.instance.AddBuyedItem("item_su_clr_w", Kostyl.profile_from_json.item_su_clr_w);
		BB_PlayerInfo.instance.AddBuyedItem("item_f184_clr_ph", Kostyl.profile_from_json.item_f184_clr_ph);
		BB_PlayerInfo.instance.AddBuyedItem("item_f184_clr_w", Kostyl.profile_from_json.item_f184_clr_w);
		BB_PlayerInfo.instance.AddBuyedItem("item_pakfa_clr_r", Kostyl.profile_from_json.item_pakfa_clr_r);

		// The consumable is added only for a positive count; zero or negative leaves it out.
		if (Kostyl.profile_from_json.item_rkit > 0)
		{
			BB_PlayerInfo.instance.AddConsumables("item_rkit", Kostyl.profile_from_json.item_rkit);
		}

		// OnItemParsed goes out after all items are in place, so a receiver sees the full list.
		if (BB_Customizer.instance != null)
		{
			BB_Customizer.instance.SendMessage("OnItemParsed");
		}
	}

	/// <summary>
	/// The values go into a Hashtable, which is turned into JSON, then ASCII bytes, then Base64 in
	/// one args field. The hash covers uid, both amounts, frags, deaths and rnd in that order. For
	/// example, uid "42", 100, 0, 3, 1 and rnd 7 give "42-100-0-3-1-7-" plus hashKey.
	/// </summary>
	public void SetProfile(int money_plus_value, int gold_plus_value, int add_frags, int add_deaths)
	{
		int rnd = GetRandomValue();

		var data = uid + "-" + money_plus_value + "-" + gold_plus_value + "-" + add_frags + "-" + add_deaths + "-" + rnd + "-" + hashKey;

		Hashtable strings = new Hashtable();
		strings.Add("user_id", uid);
		strings.Add("sn", SN);

		strings.Add("money_plus", money_plus_value);
		strings.Add("gold_plus", gold_plus_value);
		strings.Add("frags", add_frags);
		strings.Add("deaths", add_deaths);

		strings.Add("rnd", rnd);
		strings.Add("hash", Md5.Md5Sum(data));

		UnityEngine.WWWForm form = new UnityEngine.WWWForm();

		// Encoding.ASCII replaces any non-ASCII character with '?' before the Base64 step.
		form.AddField("args", Convert.ToBase64String(Encoding.ASCII.GetBytes(JSONExtender.ToJSON(strings, false))));

		StartCoroutine(WaitingForResponse(new UnityEngine.WWW(db_url + "setprofile_new_end3.php", form), OnSetProfile, "setprofile_new_end3.php", rnd));
	}

	/// <summary>
	/// Only an "incorrect hash" reply is logged; any other reply is ignored and local money is not
	/// updated here.
	/// </summary>
	void OnSetProfile(string response, string request_name, int real_rnd)
	{
		if (UnityEngine.Application.isEditor)
			UnityEngine.Debug.Log("set_pro: " + response);
		if (response == "incorrect hash")
		{
			DebugResponse(response, request_name, real_rnd);
			UnityEngine.Debug.Log("OnSetProfile");
			return;
		}
	}

	/// <summary>
	/// The hash input is uid, count and rnd, so the count cannot be changed without changing the
	/// hash.
	/// </summary>
	public void SetConsumables(int item_rkit)
	{
		UnityEngine.Debug.Log("REQUEST: setprofile, " + uid);
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();

		form.AddField("user_id", uid);
		form.AddField("sn", SN);
		form.AddField("item_rkit", item_rkit);

		int rnd = GetRandomValue();
		form.AddField("rnd", rnd);

		string data = uid + "-" + item_rkit + "-" + rnd + "-" + hashKey;
		form.AddField("hash", Md5.Md5Sum(data));

		StartCoroutine(WaitingForResponse(new UnityEngine.WWW(db_url + "setconsumable.php", form), OnSetConsumables, "setconsumable.php", rnd));
	}

	void OnSetConsumables(string response, string request_name, int real_rnd)
	{
		if (UnityEngine.Application.isEditor)
			UnityEngine.Debug.Log("set_cons: " + response);
		if (response == "incorrect hash")
		{
			DebugResponse(response, request_name, real_rnd);
			UnityEngine.Debug.Log("OnSetConsumables");
			return;
		}
	}

	/// <summary>
	/// Signed the same way as SetConsumables, with the ban value in place of the count.
	/// </summary>
	public void SetBan(int ban)
	{
		UnityEngine.Debug.Log("REQUEST: setprofile, " + uid);
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();

		form.AddField("user_id", uid);
		form.AddField("sn", SN);
		form.AddField("ban", ban);

		int rnd = GetRandomValue();
		form.AddField("rnd", rnd);

		string data = uid + "-" + ban + "-" + rnd + "-" + hashKey;
		form.AddField("hash", Md5.Md5Sum(data));

		StartCoroutine(WaitingForResponse(new UnityEngine.WWW(db_url + "banself.php", form), OnSetBan, "banself.php", rnd));
	}

	void OnSetBan(string response, string request_name, int real_rnd)
	{
		if (UnityEngine.Application.isEditor)
			UnityEngine.Debug.Log("ban_self: " + response);
		if (response == "incorrect hash")
		{
			DebugResponse(response, request_name, real_rnd);
			UnityEngine.Debug.Log("OnSetConsumables");
			return;
		}
	}

	/// <summary>
	/// The hash covers only uid and rnd; the nick itself is not part of it.
	/// </summary>
	public void SetNick(string nick)
	{
		UnityEngine.Debug.Log("REQUEST: setprofile, " + uid);
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();

		form.AddField("user_id", uid);
		form.AddField("sn", SN);
		form.AddField("nick", nick);

		int rnd = GetRandomValue();
		form.AddField("rnd", rnd);

		string data = uid + "-" + rnd + "-" + hashKey;
		form.AddField("hash", Md5.Md5Sum(data));

		StartCoroutine(WaitingForResponse(new UnityEngine.WWW(db_url + "setname.php", form), OnSetNick, "setname.php", rnd));
	}
	/// <summary>
	/// The registered flag and _needToresetProfile are set before the reply is checked, so they
	/// hold even after an "incorrect hash" reply. Only other replies send OnNameChanged.
	/// </summary>
	void OnSetNick(string response, string request_name, int real_rnd)
	{
		if (UnityEngine.Application.isEditor)
			UnityEngine.Debug.Log("set_nick: " + response);

		profile_isRegistred = true;
		BB_PlayerInfo.instance._needToresetProfile = true;
		if (response == "incorrect hash")
		{
			DebugResponse(response, request_name, real_rnd);
			UnityEngine.Debug.Log("OnSetNick");
			return;
		}

		if (BB_Customizer.instance != null)
		{
			BB_Customizer.instance.SendMessage("OnNameChanged", UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// The requested gold amount is part of the hash along with uid and rnd.
	/// </summary>
	public void SetPremium(int goldwant)
	{
		UnityEngine.Debug.Log("REQUEST: SetPremium, " + uid);
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();

		form.AddField("user_id", uid);
		form.AddField("sn", SN);
		form.AddField("gold", goldwant);

		int rnd = GetRandomValue();
		form.AddField("rnd", rnd);

		string data = uid + "-" + goldwant + "-" + rnd + "-" + hashKey;
		form.AddField("hash", Md5.Md5Sum(data));

		StartCoroutine(WaitingForResponse(new UnityEngine.WWW(db_url + "setpremium.php", form), OnSetPremium, "setpremium.php", rnd));
	}
	void OnSetPremium(string response, string request_name, int real_rnd)
	{
		if (UnityEngine.Application.isEditor)
			UnityEngine.Debug.Log("OnSetPremium: " + response);
		if (response == "incorrect hash")
		{
			DebugResponse(response, request_name, real_rnd);
			UnityEngine.Debug.Log("OnSetNick");
			return;
		}

		if (BB_Customizer.instance != null)
		{
			BB_Customizer.instance.SendMessage("OnPremiumGeted", UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Like SetNick, the hash leaves out the smx value and covers only uid and rnd.
	/// </summary>
	public void SetSMX(string smx)
	{
		UnityEngine.Debug.Log("REQUEST: setprofile, " + uid);
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();

		form.AddField("user_id", uid);
		form.AddField("sn", SN);
		form.AddField("smx", smx);

		int rnd = GetRandomValue();
		form.AddField("rnd", rnd);

		string data = uid + "-" + rnd + "-" + hashKey;
		form.AddField("hash", Md5.Md5Sum(data));

		StartCoroutine(WaitingForResponse(new UnityEngine.WWW(db_url + "seteq.php", form), OnSetSMX, "seteq.php", rnd));
	}

	void OnSetSMX(string response, string request_name, int real_rnd)
	{
		if (UnityEngine.Application.isEditor)
			UnityEngine.Debug.Log("set_nick: " + response);

		// Set before the reply is checked, the same as in OnSetNick.
		profile_isRegistred = true;
		if (response == "incorrect hash")
		{
			DebugResponse(response, request_name, real_rnd);
			UnityEngine.Debug.Log("OnSetSMX");
			return;
		}
	}

	/// <summary>
	/// Clears FindResponce first, so a stale result is not mistaken for this search. The nick is
	/// part of the hash.
	/// </summary>
	public void FindPlayer(string nick)
	{
		FindResponce = String.Empty;

		UnityEngine.Debug.Log("REQUEST: findprofile, " + uid);
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();

		form.AddField("user_id", uid);
		form.AddField("nick", nick);

		int rnd = GetRandomValue();
		form.AddField("rnd", rnd);

		string data = uid + "-" + nick + "-" + rnd + "-" + hashKey;
		UnityEngine.Debug.Log(uid + "-" + nick + "-" + rnd);
		form.AddField("hash", Md5.Md5Sum(data));

		StartCoroutine(WaitingForResponse(new UnityEngine.WWW(db_url + "findplayer.php", form), OnFindPlayer, "findplayer.php", rnd));
	}
	void OnFindPlayer(string response, string request_name, int real_rnd)
	{
		// The reply is stored before the hash check, so FindResponce can hold "incorrect hash".
		FindResponce = response;
		if (UnityEngine.Application.isEditor)
			UnityEngine.Debug.Log("find_pro: " + response);
		if (response == "incorrect hash")
		{
			DebugResponse(response, request_name, real_rnd);
			UnityEngine.Debug.Log("OnSetProfile");
			return;
		}
	}

	/// <summary>
	/// The args field is packed the same way as in SetProfile. The hash order is uid, price,
	/// priceGold, cnt, itemIdx, rnd; cnt defaults to 1.
	/// </summary>
	public void BuyItem(string itemIdx, int price, int priceGold, int cnt = 1)
	{
		int rnd = GetRandomValue();

		var data = uid + "-" + price + "-" + priceGold + "-" + cnt + "-" + itemIdx + "-" + rnd + "-" + hashKey;

		Hashtable strings = new Hashtable();
		strings.Add("user_id", uid);
		strings.Add("sn", SN);

		strings.Add("price", price);
		strings.Add("priceGold", priceGold);
		strings.Add("cnt", cnt);
		strings.Add("itemidx", itemIdx);

		strings.Add("rnd", rnd);
		strings.Add("hash", Md5.Md5Sum(data));

		UnityEngine.WWWForm form = new UnityEngine.WWWForm();

		form.AddField("args", Convert.ToBase64String(Encoding.ASCII.GetBytes(JSONExtender.ToJSON(strings, false))));

		StartCoroutine(WaitingForResponse(new UnityEngine.WWW(db_url + "buyitem_new.php", form), OnBuyItem, "buyitem_new.php", rnd));
	}

	void OnBuyItem(string response, string request_name, int real_rnd)
	{
		if (UnityEngine.Application.isEditor)
			UnityEngine.Debug.Log("set_item: " + response);
		if (response == "incorrect hash")
		{
			DebugResponse(response, request_name, real_rnd);
			UnityEngine.Debug.Log("OnBuyItem");
			return;
		}
		// OnBuyItem is sent for any reply other than "incorrect hash".
		if (BB_Customizer.instance != null)
		{
			BB_Customizer.instance.SendMessage("OnBuyItem");
		}
	}
	/// <summary>
	/// Both amounts are sent as separate fields and are part of the hash.
	/// </summary>
	public void ConvertMoney(int money, int gold)
	{
		UnityEngine.Debug.Log("REQUEST: ConvertMoney, " + uid);
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();

		form.AddField("user_id", uid);
		form.AddField("sn", SN);
		form.AddField("cnvmoney", money);
		form.AddField("cnvgold", gold);

		int rnd = GetRandomValue();
		form.AddField("rnd", rnd);

		string data = uid + "-" + money + "-" + gold + "-" + rnd + "-" + hashKey;
		form.AddField("hash", Md5.Md5Sum(data));

		StartCoroutine(WaitingForResponse(new UnityEngine.WWW(db_url + "convmng.php", form), OnConvertMoney, "convmng.php", rnd));
	}

	void OnConvertMoney(string response, string request_name, int real_rnd)
	{
		if (UnityEngine.Application.isEditor)
			UnityEngine.Debug.Log("set_item: " + response);
		if (response == "incorrect hash")
		{
			DebugResponse(response, request_name, real_rnd);
			UnityEngine.Debug.Log("OnConvertMoney Error");
			return;
		}
		// A conversion sends the same OnBuyItem message that a purchase does.
		if (BB_Customizer.instance != null)
		{
			BB_Customizer.instance.SendMessage("OnBuyItem");
		}
	}

	/// <summary>
	/// Yields on the WWW until it finishes; a null error means success and the callback runs once
	/// with the reply text. On failure it logs, adds specific errors for crossdomain and 404
	/// failures, and reacts by script name. A failed profile tells MainMenuHud, and a failed
	/// leaderboard request starts a fresh GetLeads with a new rnd, repeating for as long as
	/// failures continue. www is disposed on both paths.
	/// </summary>
	public IEnumerator WaitingForResponse(UnityEngine.WWW www, RequestCallback callback, string request_name, int wait_for_this_random_id)
	{
		yield return www;

		if (www.error == null)
		{
			if (callback != null)
			{
				callback(www.text, request_name, wait_for_this_random_id);
				callback = null;
			}
		}
		else
		{
			UnityEngine.Debug.Log("Failed: " + request_name);

			UnityEngine.Debug.Log(www.error);

			if (www.error.Contains("SecurityException: No valid crossdomain policy"))
				UnityEngine.Debug.LogError(this.GetType() + ": db server unaccessible (crossdomain issue). " + DateTime.Now);

			if (www.error.Contains("404 Not Found"))
				UnityEngine.Debug.LogError(this.GetType() + ": db server unaccessible (404). " + DateTime.Now);

			switch (request_name)
			{
				case "getprofile4.php":
					if (MainMenuHud.instance != null)
					{
						MainMenuHud.instance.PhpDown();
					}
					break;
				case "convmng.php":
					// A failed conversion gets no follow-up beyond the logs above.
					break;
				case "leads50.php":
					GetLeads();
					break;
			}
		}

		www.Dispose();
	}

	/// <summary>
	/// For example, "setname.php", "incorrect hash" and 77 log "RESPONSE [setname.php]: incorrect
	/// hash ...77".
	/// </summary>
	public void DebugResponse(string s, string request_name, int rnd)
	{
		UnityEngine.Debug.Log(string.Format("RESPONSE [{0}]: {1} ...{2}", request_name, s, rnd));
	}
}
