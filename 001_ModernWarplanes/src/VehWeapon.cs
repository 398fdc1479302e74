using UnityEngine;

/// <summary>
/// A weapon mounted on a plane: its name and icon as the hangar shows them, the plane that carries
/// it and its reload time.
/// </summary>
public class VehWeapon : MonoBehaviour
{
    public string DispnayName;
    public Sprite Icon;
    public VehShip Vehicle;
    public float _reloadTimeMax;
}
