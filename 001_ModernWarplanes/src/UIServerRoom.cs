/*
 * Server-list entry. SetServerProperty shows name, map, player count and mode, then decides
 * whether joining is offered. JointToServer sends JoinToMatch with the shown server name to
 * Hangar.instance.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIServerRoom : MonoBehaviour 
{
	public Text _serverName;
	public Text _serverPlayer;
	public Text _serverMap;
	public Text _serverProps;

	public Text _noobs;
	public Text _pro;
	public Text _full;

    public Button _joinBut;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void SetServerProperty(string name,string levelName, int players, int playersMax,string newbie, string prop)
	{
		_serverName.text = name;
		_serverMap.text = levelName;
		_serverPlayer.text = players.ToString() +"/"+ playersMax.ToString();
		// A prop of "1" shows DM and "2" shows TDM; any other value leaves the text as it was.
		switch(prop)
		{
			case "1":
				_serverProps.text = "DM";
				break;
			case"2":
				_serverProps.text = "TDM";
				break;
		}
		// A full room always hides Join. Otherwise newbie rooms ("1") hide it for levels above 8
		// and other rooms hide it for level 8 and below, so a level 9 player can join only
		// non-newbie rooms.
		if (players >= playersMax)
		{
			_serverPlayer.color = new Color(1f,0f,0f);
			_joinBut.gameObject.SetActive(false);
			_full.gameObject.SetActive(true);
		}
		else
		{
			if (newbie == "1")
			{
				if(BB_PlayerInfo.instance.GetLevel() > 8)
				{
					_joinBut.gameObject.SetActive(false);
					_noobs.gameObject.SetActive(true);
					_pro.gameObject.SetActive(false);
					
				}
			}
			else
			{
				if(BB_PlayerInfo.instance.GetLevel() <=8)
				{
					_joinBut.gameObject.SetActive(false);
					_noobs.gameObject.SetActive(false);
					_pro.gameObject.SetActive(true);
					
				}
			}
		}
	}

	public void JointToServer()
	{
		Hangar.instance.SendMessage("JoinToMatch", _serverName.text);   
	}
}
