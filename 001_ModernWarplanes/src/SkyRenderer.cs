using UnityEngine;

/// <summary>
/// The sky a camera draws.
/// </summary>
public class SkyRenderer : MonoBehaviour
{
    public Material SkyboxMaterial;
    public Mesh SkyboxMesh;
}
