/*
 * Extension methods that switch off, or back on, the layout components found above a UI object.
 * Each method looks up a ContentSizeFitter, GridLayoutGroup, HorizontalLayoutGroup and
 * VerticalLayoutGroup with GetComponentInParent and toggles whichever of them exist. Both methods
 * reach the same components, so EnableParentLayout undoes DisableParentLayout.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class LayoutAbilitySwitcher{

    /// <summary>
    /// GetComponentInParent also checks target itself and returns only the nearest match of each
    /// type, so outer layouts of the same type stay enabled; any type not found is skipped.
    /// </summary>
    public static void DisableParentLayout(this GameObject target)
    {
        ContentSizeFitter mSizeFitter = target.GetComponentInParent<ContentSizeFitter>();
        if(mSizeFitter != null)
        {
            mSizeFitter.enabled = false;
        }
        GridLayoutGroup mGridLayoutGroup = target.GetComponentInParent<GridLayoutGroup>();
        if (mGridLayoutGroup != null)
        {
            mGridLayoutGroup.enabled = false;
        }
        HorizontalLayoutGroup mHorizontalLayoutGroup = target.GetComponentInParent<HorizontalLayoutGroup>();
        if (mHorizontalLayoutGroup != null)
        {
            mHorizontalLayoutGroup.enabled = false;
        }
        VerticalLayoutGroup mVerticalLayoutGroup = target.GetComponentInParent<VerticalLayoutGroup>();
        if (mVerticalLayoutGroup != null)
        {
            mVerticalLayoutGroup.enabled = false;
        }
    }

    /// <summary>
    /// All four kinds end up enabled, even ones that were disabled before the matching
    /// DisableParentLayout call.
    /// </summary>
    public static void EnableParentLayout(this GameObject target)
    {
        ContentSizeFitter mSizeFitter = target.GetComponentInParent<ContentSizeFitter>();
        if (mSizeFitter != null)
        {
            mSizeFitter.enabled = true;
        }
        GridLayoutGroup mGridLayoutGroup = target.GetComponentInParent<GridLayoutGroup>();
        if (mGridLayoutGroup != null)
        {
            mGridLayoutGroup.enabled = true;
        }
        HorizontalLayoutGroup mHorizontalLayoutGroup = target.GetComponentInParent<HorizontalLayoutGroup>();
        if (mHorizontalLayoutGroup != null)
        {
            mHorizontalLayoutGroup.enabled = true;
        }
        VerticalLayoutGroup mVerticalLayoutGroup = target.GetComponentInParent<VerticalLayoutGroup>();
        if (mVerticalLayoutGroup != null)
        {
            mVerticalLayoutGroup.enabled = true;
        }
    }
}
