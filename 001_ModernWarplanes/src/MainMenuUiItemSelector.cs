using System;
using UnityEngine;

/// <summary>
/// The hangar's item selector: tells its listeners when an item of a class is unlocked.
/// </summary>
public class MainMenuUiItemSelector : MonoBehaviour
{
    public Action<ItemClass, string> onItemUnlocked;
}
