using UnityEngine;

/// <summary>
/// The main menu's shared parts.
/// </summary>
public class MainMenuUiBehaviour : MonoBehaviour
{
    public MainMenuUiBuyEffect buyEffect;
}
