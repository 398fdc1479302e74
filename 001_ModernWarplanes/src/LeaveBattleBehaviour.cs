/*
 * Runs the exit sequence from a battle. After a short pause it counts a made flight and decides
 * win or lose from the player vehicle's death status. It then plays the matching HUD effect, waits
 * three seconds and ends the networked game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaveBattleBehaviour : MonoBehaviour 
{
    private HudSystemController _hudSystem;

    void Start()
    {
        _hudSystem = FindObjectOfType<HudSystemController>();
    }

    private Coroutine _leaveGameCoroutine;
    public void LeaveGame()
    {
        // Repeated calls are ignored while the sequence runs, because the handle is cleared only
        // at its end, so only one exit runs at a time.
        if (_leaveGameCoroutine == null)
          _leaveGameCoroutine = StartCoroutine(ExitFromMission());
    }

    private IEnumerator ExitFromMission()
    {
        yield return new WaitForSeconds(0.3f);

        if (StatisticTracker.Instance != null) {
            StatisticTracker.Instance.AddStatisticValue(StatisticTracker.Instance.madeFlightsKey, 1);
        }

        VehShip _playerVehicle = null;
        GameMode gameMode = GameMode.instance;
        if (gameMode != null && gameMode.GlobalPlayer != null)
        {
            _playerVehicle = SafeGetComponent.GetComponentSafe<VehShip>(gameMode.GlobalPlayer);
        }

        // A missing player vehicle counts as dead, so survival and mission rounds end as a loss;
        // every other round type counts as a win.
        bool isDead = _playerVehicle != null ? _playerVehicle.Vehicle_GetDeathStatus() : true;
        var round = Utilities.GetRounType();
        bool win = true;
        switch (round)
        {
            case RoundType.BB_SURVIVAL:
                if (isDead)
                    win = false;
                break;
            case RoundType.BB_MISSION:
                if (isDead)
                    win = false;
                break;
        }
        if (_hudSystem != null)
        {
            _hudSystem.PlayWinEffect(win == true ? MissionStatus.Win : MissionStatus.Lose);
        }
        yield return new WaitForSeconds(3.0f);
        var photon = FindObjectOfType<bBPhotonGame>();
        if (photon != null)
        {
            photon.EndGame();
        }
        _leaveGameCoroutine = null;
    }

}
