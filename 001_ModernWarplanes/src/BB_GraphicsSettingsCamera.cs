/*
 * Applies the stored graphics settings once on start, if a settings instance exists.
 */
using UnityEngine;

public class BB_GraphicsSettingsCamera : MonoBehaviour
{
	void Start()
	{
        if (BB_Settings.instance != null)
        {
            BB_Settings.instance.UseGraphicSettings();
        }
    }
}
