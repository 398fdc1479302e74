using UnityEngine;

/// <summary>
/// The dialog telling the player that this version of the game is out of date.
/// </summary>
public class UncorrectVersionDialog : MonoBehaviour
{
}
