using UnityEngine;

namespace Tutorial
{
    /// <summary>
    /// The main menu's tutorial; finished once the player has been through it.
    /// </summary>
    public class MenuTutorial : MonoBehaviour
    {
        public bool isTutorialFinished;
    }
}
