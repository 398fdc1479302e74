/*
 * Survival mission: after base setup it shows a dialogue three seconds in. It then checks once per
 * second whether the player vehicle has completed a landing and ends the mission when it has.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Random = UnityEngine.Random;

public class MissionSurvival : MissionBase {


	protected override void Start()
    {
        base.Start();

        StartCoroutine(Dialog());
        StartCoroutine(Mission());
    }
    IEnumerator Dialog()
    {
        yield return new WaitForSeconds(3);
        UW_Dialogue.Dialogue("SurvivalDialog" + Random.Range(1, 2), true);
    }

    IEnumerator Mission()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            // _playerVehShip stays null until MissionBase's player search finishes.
            if (_playerVehShip != null)
            {
                bool landingComplete = _playerVehShip.GetLandingComplete();

                // Polling goes on after completion; the base flag makes repeated completion calls
                // return early.
                if (landingComplete == true)
                {
                    MissionCompleted();
                }
            }
        }
    }

 

    protected override void MissionCompleted()
    {
        // The base call performs the leave and sets _missionCompleted.
        base.MissionCompleted();
        if (_missionCompleted)
            return;
        var leaveBehaviour = FindObjectOfType<LeaveBattleBehaviour>();
        if (leaveBehaviour != null)
        {
            leaveBehaviour.LeaveGame();
        }
    }
}
