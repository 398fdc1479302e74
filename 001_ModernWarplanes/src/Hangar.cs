using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The hangar scene's root. The hangar is loading until its scene is the active one, which
/// HangarLoader makes it one frame after the additive load.
/// </summary>
public class Hangar : MonoBehaviour
{
    public static Hangar instance;

    void Awake()
    {
        instance = this;
    }

    public bool IsLoading()
    {
        return SceneManager.GetActiveScene() != gameObject.scene;
    }
}
