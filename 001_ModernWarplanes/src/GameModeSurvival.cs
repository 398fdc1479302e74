/*
 * Runs a survival round: after a countdown it spawns waves of enemy prefabs whenever the target
 * list empties, each wave larger and drawn from stronger enemies than the last. Awake sorts the
 * inspector's Enemies into boats and others. Start records the highest EnemyPower and starts two
 * coroutines, one counting down to _gameIsStarted and one pruning destroyed targets every two
 * seconds. Update then calls StartNewWave once _targets is empty, and StartNewWave fills _targets
 * again with the spawned objects. Random dialogue lines and a kill statistic are hooked to the
 * base class's player events.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



public class GameModeSurvival : GameModeBase
{ 
	[SerializeField]
	private SurvDamageSettings _damageSettings;

	/// <summary>
	/// Caps both the number of enemies in a wave and the number of boats in a wave.
	/// </summary>
	public const int ENEMIES_MAXIMUM = 8;

	private StatisticTracker _statTracker;
	[Header ("Targets")]
	public  List<GameObject> _targets = new List<GameObject> ();
	/// <summary>
	/// Seconds to wait before the countdown begins; _startDelay is the countdown's length in
	/// one-second ticks.
	/// </summary>
	public int _preStartDelay = 2;
	public int _startDelay = 5;

	private GameMode _gameMode; 

    private UiGameMode _gameModeUi;

	private List<SurvivalEnemies> _boats = new List<SurvivalEnemies>();
	private List<SurvivalEnemies> _others = new List<SurvivalEnemies>();

	[Header("Enemy list")]
	public List<SurvivalEnemies> Enemies;

	private void Awake()
	{
		_statTracker = FindObjectOfType<StatisticTracker>();

        _gameModeUi = FindObjectOfType<UiGameMode>();
        
		_gameMode = SafeGetComponent.GetComponentSafe<GameMode>(gameObject);

		// Outside a BB_SURVIVAL round the component removes itself through DeleteMe, and the enemy
		// lists stay empty.
		if (_gameMode.DefaulMode != RoundType.BB_SURVIVAL)
		{
			DeleteMe();
			return;
		}

		foreach (SurvivalEnemies Enemy in Enemies)
		{
			// An enemy counts as a boat when its prefab carries BoatAritifitialInteligence;
			// everything else goes to _others.
			if (SafeGetComponent.GetComponentSafe<BoatAritifitialInteligence>(Enemy.EnemyGameObject) != null)
			{
				_boats.Add(Enemy);
			}
			else
			{
				_others.Add(Enemy);
			}
		}
	}

	public override void OnPlayerLaunchMissile()
	{
		base.OnPlayerLaunchMissile ();
		string DialogueId = "MissileLaunch" + Random.Range(1,2);

		float Chance = Random.Range (0, 1f);

		// This returns on 85% of calls, so a line is attempted on about 15% of launches, and it is
		// skipped if the same id is already in the dialogue stack.
		if (Chance < 0.85f)
		{
			return;
		}

		if (UW_Dialogue.HaveInStack(DialogueId) == true)
		{
			return;
		}

		UW_Dialogue.Dialogue (DialogueId);
	}

	public override void OnPlayerDestroyTarget()
	{
		base.OnPlayerDestroyTarget ();
		string DialogueId = "TargetDestroy" + Random.Range(1,2);

		float Chance = Random.Range (0, 1f);

		// Here the line is attempted on about 40% of target kills.
		if (Chance < 0.6f)
		{
			return;
		}

		if (UW_Dialogue.HaveInStack(DialogueId) == true)
		{
			return;
		}

		UW_Dialogue.Dialogue (DialogueId);
	}

	protected override void Start()
	{
		base.Start();

		int maximumPower = 0;
		// The highest power found caps the power asked of every wave in StartNewWave.
		foreach (SurvivalEnemies SE in Enemies)
		{
			if (SE.EnemyPower > maximumPower)
			{
				maximumPower = SE.EnemyPower;
			}
		}
		_maximumPower = maximumPower;

		StartCoroutine(ManageTargetStack ());
        StartCoroutine(StartGameRoute());
	}

    private IEnumerator StartGameRoute()
    {
        yield return new WaitForSeconds(_preStartDelay);

        // The check follows the tick, so at least one tick reaches the UI even when _startDelay is
        // 0 or less; with _startDelay 5 the UI sees ticks 1 to 5 of 5 before the round starts.
        var time = 0;
		while (true)
        {
            yield return new WaitForSeconds(1);
            time += 1;

            OnGameStartTick(time, _startDelay);

            if (time >= _startDelay)
            {
                break;
            }
        }

        OnGameStarted();
    }

    private void OnGameStartTick(int tick, int timeMax)
    {
        _gameModeUi.OnGameStartTick(tick, timeMax);
    }

    private void OnGameStarted()
    {
        // Update ignores the empty target list until this is set, so no wave spawns during the
        // countdown.
        _gameIsStarted = true;
    }

	private IEnumerator ManageTargetStack()
	{
		while (true) 
		{
			yield return new WaitForSeconds (2f);

			// Destroyed Unity objects compare equal to null, so this drops killed enemies; Update
			// may see the last kill of a wave up to two seconds late.
			_targets = _targets.Where(item => item != null).ToList();
		}
	}

	protected override void Update()
	{
		base.Update ();

        if (!_gameIsStarted)
        {
            return;
        }

		if (_targets.Count == 0)
		{
			if (_waveStarted)
			{
				return;
			}

			// StartNewWave never yields before its end, so it runs to completion inside
			// StartCoroutine and _targets is refilled within this frame.
			StartCoroutine (StartNewWave ());
		}
	}

	/// <summary>
	/// Collects the enemies of exactly possiblePower from the boat or other list; if there are
	/// none, it steps the power down by one until something matches, then picks one of the matches
	/// at random. Asked for power 3 when the only boats have power 1 and 2, it finds nothing at 3
	/// and returns the power-2 boat. It returns null when nothing exists at or below the power, or
	/// when the power is 0 or less.
	/// </summary>
	private SurvivalEnemies GetEnemyNearWavePower(int possiblePower, bool isBoat) 
	{
		List<SurvivalEnemies> listPossible = new List<SurvivalEnemies> ();
		List<SurvivalEnemies> toChose = isBoat ? _boats : _others;

		SurvivalEnemies choosed = null;
		while((choosed == null) && possiblePower > 0) 
		{
			foreach(SurvivalEnemies E in toChose) 
			{
				if(E == null) 
				{
					continue;
				}

				if(E.EnemyPower == possiblePower) 
				{
					listPossible.Add (E);
				}
			}

			if (listPossible.Count > 0) 
			{
				choosed = listPossible[Random.Range(0, listPossible.Count)];
			}

			possiblePower--;
		}

		return choosed;
	}

	private int _wave;
	private int _gameTick;

	private bool _waveStarted;

	/// <summary>
	/// Power asked of the current wave: the wave number, held to at most _maximumPower.
	/// </summary>
	private int possiblePower;
	private int _maximumPower;

	private bool _gameIsStarted;

	private void OnWaveStarted(int newWave)
	{
		_gameModeUi.OnWaveStarted(newWave);
	}

	private IEnumerator StartNewWave()
	{
		if(_waveStarted)
		{
			yield break;
		}
		_waveStarted = true;

		// _wave starts at 0, so the first wave is wave 1.
		_wave++;

		possiblePower = Mathf.Clamp (_wave, 0, _maximumPower);

		OnWaveStarted(_wave);

		// Wave 1 spawns 2 enemies, wave 5 spawns 5, and every wave from 8 on spawns 8.
		int allNeedSpawn = Mathf.Clamp (_wave, 2, ENEMIES_MAXIMUM);
		// RoundToInt rounds halves to the nearest even number: wave 1 gives 0, which is lifted to
		// 1; wave 3 gives 2; wave 5 also gives 2; wave 7 gives 4.
		int boatNeedSpawn = Mathf.Clamp (Mathf.RoundToInt (_wave * 0.5f), 1, ENEMIES_MAXIMUM);

		// Water points already handed to this wave's boats, passed to each later boat lookup;
		// aircraft lookups do not use it.
		List<SpawnPoint> allowDuplicatedPoint = new List<SpawnPoint>();

		for(int i = 0; i < allNeedSpawn; i++)
		{
			// The first boatNeedSpawn slots ask for boats and the rest ask for other enemies; wave
			// 3 gives 2 boats and 1 other.
			bool isBoat = i < boatNeedSpawn;

			SurvivalEnemies choosedEnemy = GetEnemyNearWavePower(possiblePower, isBoat);

			// If no enemy of the slot's kind fits the power, the slot falls back to the other kind.
			if (choosedEnemy == null)
			{
				choosedEnemy = GetEnemyNearWavePower(possiblePower, !isBoat);
			}

			GameObject spawn = Instantiate (choosedEnemy.EnemyGameObject.gameObject);

           // The fire multiplier depends only on the wave number, so every enemy in a wave gets
           // the same value.
           float damageMultiplier = _damageSettings.Evaluate(_wave);

			AritifitialInteligence ai = SafeGetComponent.GetComponentSafe<AritifitialInteligence> (spawn);
           

           
			if (ai != null)
			{
               
                ai.SetFireMultiplier(damageMultiplier);
				SpawnPoint spawnPoint = null;

				// These are exact type checks: a subclass of either AI type matches neither
				// branch, gets no spawn point and reaches the exception below.
				if (ai.GetType() == typeof(BoatAritifitialInteligence))
				{
					ai._team = 1;

					spawnPoint = SpawnPointSystem.Instance.GetRespawnPoint(SpawnPointType.WATER, allowDuplicatedPoint.ToArray());
					allowDuplicatedPoint.Add(spawnPoint);
				}
				else if (ai.GetType() == typeof(AircraftAritifitialInteligence))
				{
					SafeGetComponent.GetComponentSafe<AircraftAritifitialInteligence>(ai).SetupVehicle();

					spawnPoint = SpawnPointSystem.Instance.GetRespawnPoint(SpawnPointType.AIR);
				}

				if (spawnPoint != null)
				{
					spawnPoint.AttachObject(ai.transform);
				}
				else
				{
					// An AI left without a point stops the wave here with an exception, after the
					// earlier enemies of the wave have already been added to _targets.
					throw new System.NullReferenceException("Spawn point is not founded for! " + ai.name);
				}
			}
			// A spawn without an AI component is still counted as a target and stays at the
			// prefab's own position.
			_targets.Add (spawn);
		}

		_waveStarted = false;
	}

	public override void OnKIllObject()
	{
		base.OnKIllObject ();

		if (_statTracker != null)
		{
			// Each kill the base class reports adds one to the Survival statistic, but only when a
			// StatisticTracker exists in the scene.
			_statTracker.AddStatisticValue("Survival", 1); 
		}
	}

}
