/*
 * Attaches one texture as this object's lightmap, in the editor and at runtime, by appending it to
 * the scene's global lightmap array and pointing the renderer at that slot.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class LightmapSetter : MonoBehaviour
{
    public Texture2D lightmap;

    private void Awake()
    {
        Setup();
    }

    [ContextMenu("Setup")]
    public void Setup()
    {
        LightmapData lightmapData = new LightmapData();
        lightmapData.lightmapColor = lightmap;
        lightmapData.lightmapDir = lightmap;

        List<LightmapData> lightmaps = new List<LightmapData>(LightmapSettings.lightmaps);
        lightmaps.Add(lightmapData);
        LightmapSettings.lightmaps = lightmaps.ToArray();

        // The new entry is found by reference, so this is the last position; with three existing
        // lightmaps it is 3.
        int lightmapIndex = lightmaps.IndexOf(lightmapData);

        Renderer renderer = GetComponent<Renderer>();
        renderer.lightmapIndex = lightmapIndex;
        renderer.lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
    }

    private void Update()
    {
        
    }
}
