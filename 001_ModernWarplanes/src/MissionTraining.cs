/*
 * Tutorial mission run as one coroutine over MissionBase. The player starts landed on a held-still
 * mothership and takes off. The player then flies the _way1 nav points and destroys training
 * warships that stay inactive until that task begins. Tutorial panels, the missiles button,
 * invincibility, task entries and GameStatistics tutorial steps are switched at each stage.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MissionTraining : MissionBase
{
    public Mothership _skat;
    public Transform _skatLandingPoint;

    public NavigationPointWay _way1;

    public NavigationPointWay _returnWay;

    [SerializeField]
    private UiTurotial _tutorial;
    [SerializeField]
    private UiPlayerAcircrafthud _playerAircraftHud;

    UiTurotial tutorial
    {
        get
        {
            if (_tutorial == null)
                _tutorial = FindObjectOfType<UiTurotial>();
            return _tutorial;
        }
    }
    UiPlayerAcircrafthud playerHud
    {
        get
        {
            if (_playerAircraftHud == null)
                _playerAircraftHud = FindObjectOfType<UiPlayerAcircrafthud>();
            return _playerAircraftHud;
        }
    }

    private bool _wayReached           = false;


    public List<BoatAritifitialInteligence> _trainingWarship = new List<BoatAritifitialInteligence>();

    protected override void Start()
    {
        // Analytics records the training menu before any setup.
        AnalyticsHelpers.ChangeMenu(MainMenuUiState.UserInterfaceState.Training, Time.time);
        // The warships are switched off here and switched on only when the second task is added.
        foreach (var item in _trainingWarship)
        {
            if (item != null)
                item.gameObject.SetActive(false);
        }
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
        // Steps reported: 1 at start, 2 when the player is ready, 3 after takeoff, 4 when the
        // route is shown, 5 on arrival, 6 after the kills and 8 on completion.
        GameStatistics.OnTutorialStep(1);
        Analytic.BattleTutorialStated();
        tutorial.gameObject.SetActive(true);
        _way1.HideAllWaypoints();
        _way1.OnAllPathReachedEvent = OnWayReachedEvent;
        _returnWay.HideAllWaypoints();
        while (!PlayerIsReady())
            yield return null;
        GameStatistics.OnTutorialStep(2);
         // Speeds are saved for restoration, then zeroed with altitude pinned, which keeps the
         // landing point still while the player sits on it.
         float lastSkatOrienSpeed = _skat._orientSpeed;
        float lastSkatSpeed      = _skat._forwardSpeed;

     

        _skat._orientSpeed = 0;
        _skat._forwardSpeed = 0;
        _skat._dontChangeAltitude = true;

        yield return new WaitForSeconds(3);
        tutorial.EnableTutorial(0, false);


        // The missiles button stays hidden until the enemy ships appear.
        playerHud.MissilesButtonActive = false;
        while (_playerVehShip.GetLandingProcess())
            yield return null;
        GameStatistics.OnTutorialStep(3);
        FireableObjects fireable = _playerVehShip.GetComponentSafe<FireableObjects>();
        // The player stays invincible for the rest of the training.
        fireable.Invincible = true;
        MissionTask t1 = AddTask("Task1", "Move to NAV-POINTS");

        _way1.Initialization();
        _skat._orientSpeed = lastSkatOrienSpeed;
        _skat._forwardSpeed = lastSkatSpeed;
        _skat._dontChangeAltitude = false;
        _playerVehShip.SetLandingTimeBlock(false);


        yield return new WaitForSeconds(3);
        tutorial.EnableTutorial(1, true);
        GameStatistics.OnTutorialStep(4);
        // _wayReached is set by OnWayReachedEvent, which was registered on _way1 at the start.
        while (!_wayReached)
            yield return null;


        GameStatistics.OnTutorialStep(5);
        ChangeTaskStatus(t1, MissionStatusType.COMPLETED);
        MissionTask t2 = AddTask("Task2", "Destroy all enemy ships");
        foreach (var item in _trainingWarship)
        {
            if (item != null)
            {
                item.gameObject.SetActive(true);
            }
        }
        yield return new WaitForSeconds(3);
        tutorial.EnableTutorial(2, true);
        playerHud.MissilesButtonActive = true;
        while (true)
        {
            bool allDeath = true;
            // A destroyed (null) or IsDead ship counts as dead; the first live ship ends the scan
            // for this frame.
            foreach (var item in _trainingWarship)
            {
                if (item != null &&
                    !item.IsDead)
                {
                    allDeath = false;
                    break;
                }
            }
            if (allDeath)
                break;
            yield return null;
        }

       yield return new WaitForSeconds(3);
        GameStatistics.OnTutorialStep(6);
        ChangeTaskStatus(t2, MissionStatusType.COMPLETED);
        _returnWay.HideAllWaypoints();

        MissionCompleted();


    }
    /// <summary>
    /// These statistics calls run on every call, including repeats that the base method ignores.
    /// </summary>
    protected override void MissionCompleted()
    {
        base.MissionCompleted();
        GameStatistics.OnTutorialStep(8);
        GameStatistics.OnStopTutorial();
    }
    /// <summary>
    /// Pausing the app ends the mission through the same completion path.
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
        LandingPlayer();
    }
    void LandingPlayer()
    {
        _playerVehShip.FastLandingToMothership(_skat, _skatLandingPoint, true);
    }
}
