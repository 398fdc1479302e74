/// <summary>
/// The loadout slots as the last-equip save names them; the names are part of the save keys.
/// </summary>
public enum ItemType
{
    SHIP,
    PRIMARYGUN,
    SECONDARYGUN,
    ABILITY,
    COLOR
}
