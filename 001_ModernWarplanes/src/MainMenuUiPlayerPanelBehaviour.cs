using UnityEngine;

/// <summary>
/// The main menu's player panel; Play takes the player into battle.
/// </summary>
public class MainMenuUiPlayerPanelBehaviour : MonoBehaviour
{
    public string _battleLevel;

    public void PlayGame()
    {
        Application.LoadLevel(_battleLevel);
    }
}
