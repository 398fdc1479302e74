using UnityEngine;

/// <summary>
/// A plane model: its icon and name as the hangar shows them.
/// </summary>
public class Ship : MonoBehaviour
{
    public Sprite _shipIcon;
    public string _shipDisplayName;

    public BB_Item GetBbItem()
    {
        return gameObject.GetComponentSafe<BB_Item>();
    }
}
