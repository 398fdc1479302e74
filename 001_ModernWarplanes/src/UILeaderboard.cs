/*
 * Global leaderboard built once in Start from Kostyl.leads_from_json. Each non-null entry becomes
 * a row through AddPlayerToBoard, and the entry that matches the local profile's uid sets UIPlace.
 * Start zeroes UILeaderboardPlayer.cnt first, because each row numbers itself from that counter in
 * its own Start. The mouse wheel moves scrollImp within 0..1, and enabling the board resets it to
 * 0.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UILeaderboard : MonoBehaviour 
{
	public GameObject UILeadersPrefab;
	public GameObject UILeadersGrid;
	public Text	UIPlace;
	public List<GameObject> LeadersList;

	public GameObject Scroll;

	private float scrollImp;
	public float scrollSpeed = 6.0f;

	void OnEnable()
	{
		FlushScroll();
	}

	// Use this for initialization
	void Start () 
	{
		UILeaderboardPlayer.cnt = 0;
		for (int i =0; i< Kostyl.leads_from_json.Length;i++)
		{
			LeadsFromServer lfs = Kostyl.leads_from_json[i];

			if (lfs != null)
			{
				// UIPlace gets the array index plus 1, while shown row numbers count only non-null
				// entries, so the two can differ; e.g. the local player at index 4 gives place 5.
				if (AddPlayerToBoard (lfs.user_id.ToString (), lfs.nick.ToString (), lfs.fleet.ToString (), Convert.ToInt32 (lfs.frags), Convert.ToInt32(lfs.status_vip)))
					UIPlace.text = (i +1).ToString();
			}
		}
		ResetGrid ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		float count = LeadersList.Count + 1;
		// Steps shrink as the board grows. With 9 rows, count is 10, so a wheel delta of 0.1 at
		// speed 6 moves scrollImp by 0.06. The +1 keeps the divisor at least 1 on an empty board.
		float moveSpeed = Input.GetAxis("Mouse ScrollWheel")*scrollSpeed/count;

		if(moveSpeed != 0) {
			// A positive wheel delta lowers scrollImp, and the clamp holds it at 0..1.
			scrollImp = Mathf.Clamp(scrollImp - moveSpeed, 0.0f, 1.0f);

		}
	}

	void FlushScroll()
	{
		scrollImp = 0f;
	}

	public void ClearBoard()
	{
		if (LeadersList.Count > 0) {
			foreach (GameObject ldr in LeadersList) {
				Destroy(ldr);
			}
			LeadersList.Clear();
		}
	}

	public bool AddPlayerToBoard(string uid,string name, string fleet, int frags, int vip)
	{
		GameObject gm = Instantiate(UILeadersPrefab, Vector3.zero, Quaternion.identity);

		gm.transform.parent					= UILeadersGrid.gameObject.transform;
		gm.transform.localPosition	= new Vector3 (0, 0, 0);
		gm.transform.localScale		= new Vector3 (1, 1, 1);
		
		UILeaderboardPlayer uiBoardPlayer = gm.GetComponentSafe <UILeaderboardPlayer>();
        uiBoardPlayer.uid = uid;
        uiBoardPlayer.Name.text = ReplaceString(name);
		uiBoardPlayer.Fleet.text = ReplaceString(fleet);

		// The level shown is computed from frags by BB_PlayerInfo, not read from the entry.
		int level =	BB_PlayerInfo.instance.RecalculateLevel (frags);
		uiBoardPlayer.Level.text = level.ToString();

		uiBoardPlayer.Frags.text = ReplaceString(frags.ToString());
		if (vip > 0)
		{
			uiBoardPlayer.HighlightTOP();
		}

        Debug.Log(vip);
        LeadersList.Add(gm);
		// The local player is matched by uid only in ONLINE mode; in other modes no row is
		// marked and the method returns false.
		if (GlobalSettings.DatabaseMode == DatabaseMode.ONLINE) {
			if (uid == Kostyl.profile_from_json.uid.ToString ()) {
				uiBoardPlayer.Me.SetActive (true);
				return true;
			}
		}
		
        return false;
    }

	private string ReplaceString(string s)
	{
		// Only the exact empty string becomes ---; null and whitespace pass through unchanged.
		if (s == string.Empty)
			return "---";
		return	s;
	}


	public void ResetGrid()									
	{
	}
}
