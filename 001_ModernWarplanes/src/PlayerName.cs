using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;

/// <summary>
/// The player's name as the profile keeps it, and whether a new name can be taken.
/// </summary>
public class PlayerName : MonoBehaviour
{
    public enum NameStatus
    {
        correct,
        duplicate,
        empty
    }

    public static PlayerName instance;

    void Awake()
    {
        instance = this;
    }

    public string Name
    {
        get { return ContainerHolder.Container.Resolve<PlayerIdentityModule>().Name; }
    }

    /// <summary>
    /// Empty for a blank name, duplicate for the name the player already has.
    /// </summary>
    public NameStatus GetNameStatus(string newName)
    {
        if (string.IsNullOrEmpty(newName) || newName.Trim().Length == 0)
        {
            return NameStatus.empty;
        }
        return newName == Name ? NameStatus.duplicate : NameStatus.correct;
    }
}
