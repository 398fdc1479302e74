using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle's rules: its kind of round, the mode, where players respawn, the targets in play
/// and the local player once he has spawned.
/// </summary>
public class GameMode : MonoBehaviour
{
    public static GameMode instance;

    public RoundType DefaulMode = RoundType.BB_DEATHMATCH;
    public GameModeDM Mode = GameModeDM.DM;

    public List<Targetable> Targets = new List<Targetable>();

    private Player _globalPlayer;

    /// <summary>
    /// The local player; null until his plane spawns. The match is timed from then.
    /// </summary>
    public Player GlobalPlayer
    {
        get { return _globalPlayer; }
        set
        {
            _globalPlayer = value;
            AnalyticsHelpers.MatchStartTimeStamp = Time.time;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public GameModeDM GetCurrentMode()
    {
        return Mode;
    }

    public Transform GetRepawnPoint()
    {
        return SpawnPointSystem.Instance.GetRespawnPoint(SpawnPointType.AIR).transform;
    }
}
