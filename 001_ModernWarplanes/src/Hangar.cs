using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The hangar scene's root. The hangar is loading until its scene is the active one, which
/// HangarLoader makes it one frame after the additive load. A room joined from the server list
/// starts the battle.
/// </summary>
public class Hangar : MonoBehaviour
{
    public static Hangar instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>A server room chosen from the list: the player goes into battle as by Play.</summary>
    void JoinToMatch(string roomName)
    {
        Debug.Log("Join " + roomName);
        FindObjectOfType<MainMenuUiPlayerPanelBehaviour>().PlayGame();
    }

    public bool IsLoading()
    {
        return SceneManager.GetActiveScene() != gameObject.scene;
    }
}
