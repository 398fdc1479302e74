using UnityEngine;

/// <summary>
/// An enemy the survival mode may spawn, and the wave power from which it comes.
/// </summary>
[System.Serializable]
public class SurvivalEnemies
{
    public GameObject EnemyGameObject;
    public int EnemyPower;
}
