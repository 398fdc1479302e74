using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum SpawnPointType
{
    WATER,
    AIR
}

/// <summary>
/// The spawn points of the level, its children: a respawn picks one of a kind at random, avoiding
/// the ones given.
/// </summary>
public class SpawnPointSystem : MonoBehaviour
{
    public static SpawnPointSystem Instance;

    void Awake()
    {
        Instance = this;
    }

    public SpawnPoint GetRespawnPoint(SpawnPointType type, SpawnPoint[] exclude = null)
    {
        List<SpawnPoint> points = GetComponentsInChildren<SpawnPoint>()
            .Where(p => p.Type == type && (exclude == null || !exclude.Contains(p))).ToList();
        return points.Count == 0 ? null : points[Random.Range(0, points.Count)];
    }
}
