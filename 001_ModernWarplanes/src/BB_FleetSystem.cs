/*
 * Shows the player's fleet panel. On enable in online mode, it asks the server for the fleet list
 * once if the profile names a fleet, and otherwise shows the no-fleet panel. OnFleetUpdate later
 * fills the fleet panel from the parsed fleet data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;


public class BB_FleetSystem : MonoBehaviour
{
	public static BB_FleetSystem instance;

	public GameObject PanelNoFleet;
	public GameObject PanelFleet;

	public Text FleetName;
	public Text FleetPlayers;
	public Text FleetScore;
	public Text FleetLevel;
	public Text FleetSize;

	public bool fleetIsLoaded = false;

	void Start()
	{
		// instance is set in Start, not Awake, so it is still null for callers that run before
		// this component's first frame.
		instance = this;
	}

	void OnEnable()
	{
        Debug.Log("ON ENABLE");
		if (GlobalSettings.DatabaseMode == DatabaseMode.ONLINE)
        {
            if(Kostyl.profile_from_json.fleet != String.Empty)
            {
                // fleetIsLoaded is never cleared here, so enabling the panel again does not send
                // the request again.
                if (!this.fleetIsLoaded)
                {
                    Debug.Log("Load Fleets");

					PhpVersionTest.I.GetFleets();
					BB_RequestOperator.instance.StartOperator();
                    this.fleetIsLoaded = true;
                }
            }
            else
            {
                PanelNoFleet.SetActive(true);
                PanelFleet.SetActive(false);
            }
        }
	}

	void Update()
	{

	}

	void CreateFleet()
	{
		PhpVersionTest.I.CreateFleet("Test");
		BB_RequestOperator.instance.StartOperator();
	}

	public void OnFleetCreated()
	{

	}

	public void OnFleetUpdate()
	{
		LoadFleetPanel();
	}

	public void LoadFleetPanel()
	{
		PanelNoFleet.SetActive(false);
		PanelFleet.SetActive(true);

		FleetName.text = Kostyl.fleets_from_json.name;
	}
}
