using UnityEngine;

/// <summary>
/// Counts the player's statistics (such as flights made), kept with his saved values.
/// </summary>
public class StatisticTracker : MonoBehaviour
{
    public static StatisticTracker Instance;

    public string madeFlightsKey = "madeFlights";

    void Awake()
    {
        Instance = this;
    }

    public void AddStatisticValue(string key, int value)
    {
        PlayerPrefsExtended.SetInt(key, PlayerPrefsExtended.GetInt(key) + value);
    }
}
