/*
 * Extension methods that raise a GameObject's UI sort order through a LayoutLayerSwitcher, adding
 * the switcher on first use, and later put the order back.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class LayoutLayerExtension {
    public static void MoveUpLayout(this GameObject obj, int targetLayer = 100, bool isInteractable = false)
    {
        LayoutLayerSwitcher switcher = obj.GetComponent<LayoutLayerSwitcher>();
        if(switcher == null)
        {
            switcher = obj.AddComponent<LayoutLayerSwitcher>();
        }

        switcher.UpLayoutLayer(targetLayer, isInteractable);
    }

    /// <summary>
    /// On an object that was never raised this does nothing, because only MoveUpLayout adds the
    /// switcher.
    /// </summary>
    public static void MoveDownLayout(this GameObject obj)
    {
        LayoutLayerSwitcher switcher = obj.GetComponent<LayoutLayerSwitcher>();
        if (switcher != null)
        {
            switcher.ReturnLayoutLayer();
        }
    }
}
