/*
 * Exposes a scene's play volume and a height tolerance as inspector-editable values.
 */
using UnityEngine;

public class SceneBehaviour : MonoBehaviour
{

    /// <summary>
    /// Scene sizes
    /// </summary>
    [Header("Scene sizes")]
    public Vector3 SceneSizes = new Vector3(1000, 200, 1000);

    /// <summary>
    /// Defaults to 120 and is returned as set, without scaling.
    /// </summary>
    public float SceneHeightError = 120f;

    public float GetSceneHeightError()
    {
        return SceneHeightError;
    }

    public Vector3 GetSceneSizes()
    {
        return SceneSizes;
    }
}
