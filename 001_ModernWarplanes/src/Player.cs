using UnityEngine;

/// <summary>
/// The pilot of a plane: whether it is this device's player or another player's copy, and his
/// team. The local player becomes the game mode's GlobalPlayer.
/// </summary>
public class Player : MonoBehaviour
{
    public bool IsGlobalPlayer;
    public bool IsNetPlayer;

    public VehShip Vehicle
    {
        get { return gameObject.GetComponentSafe<VehShip>(); }
    }

    void Start()
    {
        if (IsGlobalPlayer && GameMode.instance != null)
        {
            GameMode.instance.GlobalPlayer = this;
        }
    }

    /// <summary>
    /// The team the owner chose, kept in his custom properties under "team"; 0 without one.
    /// </summary>
    public int Plyer_GetTeam()
    {
        PhotonView view = GetComponent<PhotonView>();
        object team;
        return view != null && view.owner != null && view.owner.CustomProperties.TryGetValue("team", out team) ? (int)team : 0;
    }
}
