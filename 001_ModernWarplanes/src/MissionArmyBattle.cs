/*
 * Runs a scripted mission as a coroutine on top of MissionBase. The player is placed landed on the
 * _skat mothership, which is held still until the player takes off. The player then follows _way1,
 * and the coroutine waits until every surviving AI unit belongs to the player's team. The mission
 * ends with a landing back on the mothership, and task entries are added and completed as each
 * stage passes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Random = UnityEngine.Random;

public class MissionArmyBattle : MissionBase
{
    public Mothership _skat;
    public Transform _skatLandingPoint;

    public NavigationPointWay _way1;

    public NavigationPointWay _returnWay;

    private bool _wayReached           = false;

    List<AritifitialInteligence> _allObjects = new List<AritifitialInteligence>();
    protected override void Start()
    {
        // Collected once, before base.Start, so AI created later is never checked.
        _allObjects = FindObjectsOfType<AritifitialInteligence>().ToList();
        base.Start();
        StartCoroutine(Mission());
    }

    protected override void Update()
    {
        base.Update();
    }

    public void OnWayReachedEvent()
    {
        _wayReached = true;
    }

    IEnumerator Mission()
    {
        _way1.HideAllWaypoints();
        _way1.OnAllPathReachedEvent = OnWayReachedEvent;
        _returnWay.HideAllWaypoints();
        while (!PlayerIsReady())
            yield return null;

        Debug.Log("Start mission");



        // Saved so the mothership's motion can be restored after takeoff; zeroing it and pinning
        // altitude holds the landing point still while the player sits on it.
        float lastSkatOrienSpeed = _skat._orientSpeed;
        float lastSkatSpeed = _skat._forwardSpeed;



        _skat._orientSpeed = 0;
        _skat._forwardSpeed = 0;
        _skat._dontChangeAltitude = true;

        yield return new WaitForSeconds(3);

        // Waits while the vehicle reports a landing process, the state FastLandingToMothership
        // starts from OnPlayerStarted.
        while (_playerVehShip.GetLandingProcess())
            yield return null;
        _way1.Initialization();
        _skat._orientSpeed = lastSkatOrienSpeed;
        _skat._forwardSpeed = lastSkatSpeed;
        _skat._dontChangeAltitude = false;
        _playerVehShip.SetLandingTimeBlock(false);

        yield return new WaitForSeconds(3);
        Debug.LogError("On landing up");
        MissionTask t2 = AddTask("Task2", "Help your ally army");



        yield return new WaitForSeconds(3);
        while (true)
        {
            bool allDeath = true;
            // Destroyed Unity objects compare equal to null and are skipped, so the loop ends once
            // every live unit shares the player's team.
            foreach (var item in _allObjects)
            {
                if (item != null &&
                    item.GetComponentSafe<ArtifitialIntelegenceTeam>().GetTeam() !=_playerVehShip.Pilot.Plyer_GetTeam())
                {
                    allDeath = false;
                }
            }
            if (allDeath)
                break;
            yield return null;
        }


        ChangeTaskStatus(t2, MissionStatusType.COMPLETED);
        Debug.LogError("All killed");

        // The landing lock is released only after the fight, so the return landing can start now.
        _playerVehShip.UnlockLandingBlock();
        _returnWay.Initialization();

        MissionTask t3 = AddTask("Task3", "Land your aircraft on flying fortress");


        // Waits for the opposite condition from takeoff: a landing process beginning.
        while (!_playerVehShip.GetLandingProcess())
            yield return null;

        ChangeTaskStatus(t3, MissionStatusType.COMPLETED);
        Debug.LogError("Mission complete");
        _returnWay.HideAllWaypoints();


        yield return new WaitForSeconds(3);



        MissionCompleted();


    }
    /// <summary>
    /// Pausing the app ends the mission through the same leave path.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            MissionCompleted();
        }
    }
    protected override void OnPlayerStarted(VehShip playerShip)
    {
        base.OnPlayerStarted(playerShip);
        Debug.Log("On Player Started");
        LandingPlayer();
    }
    void LandingPlayer()
    {
        _playerVehShip.FastLandingToMothership(_skat, _skatLandingPoint, true);
    }
}
