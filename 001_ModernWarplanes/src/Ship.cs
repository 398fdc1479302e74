using UnityEngine;

/// <summary>
/// A plane model: its icon and name as the hangar shows them, its radar's range and, in battle,
/// the level it flies at.
/// </summary>
public class Ship : MonoBehaviour
{
    public Sprite _shipIcon;
    public string _shipDisplayName;
    public float radarSensitivity = 2000f;
    public int level = 1;

    public BB_Item GetBbItem()
    {
        return gameObject.GetComponentSafe<BB_Item>();
    }
}
