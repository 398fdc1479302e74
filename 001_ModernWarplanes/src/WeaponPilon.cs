/// <summary>
/// The pylons of a weapon: the weapon whose projectiles hang on them.
/// </summary>
public class WeaponPilon
{
    public VehWeapon Weapon;
}
