/*
 * In-match scoreboard whose layout follows GameMode.instance.GetCurrentMode(). In DM, rows go
 * under one grid and the DM panel is toggled; in TDM, rows use the team prefab, go under
 * UITDMLeadersGrid[team], and the TDM panel is toggled. AddPlayerToBoard fills a UIMatchPlayerLead
 * row and tracks it in LeadersList for ClearBoard. SetPlayerCount sets the shared
 * UIMatchPlayerLead.cnt that each row's SetSortName reads, so it has to run before rows are added
 * for names to use the current count.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class UIMatchLeaders : MonoBehaviour 
{
    public GameObject DMLeads;
    public GameObject TDMLeads;
    public GameObject UILeadersPrefab;
    public GameObject UITDMLeadersPrefab;
	public Text PlayerCount;
	public GameObject UILeadersGrid;
    public GameObject[] UITDMLeadersGrid;
    public List<GameObject> LeadersList;


	public void ClearBoard()
	{
		if (LeadersList.Count > 0) {
			foreach (GameObject ldr in LeadersList) {
				Destroy(ldr);
			}
			LeadersList.Clear();
		}
	}


    /// <summary>
    /// In TDM, team must be a valid index into UITDMLeadersGrid; DM ignores it. In any other mode
    /// no row is created and nothing is added to the list.
    /// </summary>
    public void AddPlayerToBoard(string name, int frags,int deaths, int lvl, int ping,bool moderator, bool vip, bool isMe, int count, int team)
    {
        GameObject gm = null;
		switch ( GameMode.instance.GetCurrentMode() )
		{
            case GameModeDM.DM:
                gm = Instantiate(UILeadersPrefab, Vector3.zero, Quaternion.identity);
                gm.transform.parent = UILeadersGrid.gameObject.transform;
                break;
            case GameModeDM.TDM:
                gm = Instantiate(UITDMLeadersPrefab, Vector3.zero, Quaternion.identity);
                gm.transform.parent = UITDMLeadersGrid[team].gameObject.transform;
                break;
		}
		if (gm != null) 
		{
            gm.transform.localPosition = new Vector3(0, 0, 0);
            gm.transform.localScale = new Vector3(1, 1, 1);

            UIMatchPlayerLead uiBoardPlayer = gm.GetComponentSafe<UIMatchPlayerLead>();
            uiBoardPlayer.SetName(name);
            uiBoardPlayer.SetFrags(frags);
            // Ping is shown in 0..99: 150 shows as 99 and -5 as 0.
            uiBoardPlayer.SetPing(Mathf.Clamp(ping,0,99));
			// With no deaths the K/D shows as 1 instead of dividing, e.g. 5 frags and 0 deaths gives
			// 1.0, 6 frags and 4 deaths gives 1.5, and 0 frags and 4 deaths gives 0.
			if (deaths > 0)
			{
				uiBoardPlayer.SetKD((float)(frags)/(float)deaths);
			}
			else
			{
				uiBoardPlayer.SetKD(1);
			}
			uiBoardPlayer.SetLevel(lvl);
			uiBoardPlayer.SetDeaths(deaths);
			// Moderator wins: a player who is both gets only the ADMIN tag.
			if (moderator)
				uiBoardPlayer.SetModerator(moderator);
			else if (vip)
            	uiBoardPlayer.SetVIP(vip);
            uiBoardPlayer.SetMe(isMe);
            // The row name gets cnt − (count − frags) appended; when count equals the value given
            // to SetPlayerCount, that is just frags, e.g. cnt 8, count 8 and 5 frags append 5.
            uiBoardPlayer.SetSortName(count - frags);
            LeadersList.Add(gm);
        }
    }


	public void	SetPlayerCount(int cnt)										  
	{
		PlayerCount.text = cnt.ToString ();
		UIMatchPlayerLead.cnt = cnt;
	}

    public void ResetGrid()
    {
        switch (GameMode.instance.GetCurrentMode())
        {
            case GameModeDM.DM:
                break;
            case GameModeDM.TDM:
                for (int i = 0; i < UITDMLeadersGrid.Length; i++)
                {
                }
                break;
        }
    }

    public void ActivateLeads(bool state)
    {
        switch (GameMode.instance.GetCurrentMode())
        {
            case GameModeDM.DM:
                DMLeads.gameObject.SetActive(state);
                break;
            case GameModeDM.TDM:
                TDMLeads.gameObject.SetActive(state);
                break;
        }
    }
}
