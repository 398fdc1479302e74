using UnityEngine;

/// <summary>
/// A weapon mounted on a plane: its name and icon as the hangar shows them.
/// </summary>
public class VehWeapon : MonoBehaviour
{
    public string DispnayName;
    public Sprite Icon;
}
