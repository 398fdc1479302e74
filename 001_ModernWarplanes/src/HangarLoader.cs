/*
 * Loads the hangar scene additively at startup, waits one frame, makes it the active scene, then
 * calls Setup on every LightmapSetter it finds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class HangarLoader : MonoBehaviour
{
    private const string HangarSceneName = "Hangar";

    private IEnumerator Start()
    {
        SceneManager.LoadScene(HangarSceneName, LoadSceneMode.Additive);
        yield return null; // wait a frame so scene is ready
        var scene = SceneManager.GetSceneByName(HangarSceneName);
        SceneManager.SetActiveScene(scene);

        // Runs after the scene switch, so setters in the hangar are included.
        var lightmapSetters = FindObjectsOfType<LightmapSetter>();
        foreach (var setter in lightmapSetters)
        {
            setter.Setup();
        }
    }
}
