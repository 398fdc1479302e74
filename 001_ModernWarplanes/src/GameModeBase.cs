using UnityEngine;

/// <summary>
/// A game mode's rules beside the GameMode: it hears of the player's missile launches and kills.
/// </summary>
public class GameModeBase : MonoBehaviour
{
    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    public virtual void OnPlayerLaunchMissile()
    {
    }

    public virtual void OnPlayerDestroyTarget()
    {
    }

    public virtual void OnKIllObject()
    {
    }

    /// <summary>This mode is not the round's: it takes itself off.</summary>
    public void DeleteMe()
    {
        Destroy(this);
    }
}
