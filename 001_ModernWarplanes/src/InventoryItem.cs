using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// An owned item and its level; listeners hear when the level changes.
/// </summary>
public class InventoryItem
{
    public string _id;
    public ObscuredInt level = 1;
    public Action<InventoryItem> onChanged;

    public InventoryItem(string id, int level)
    {
        _id = id;
        this.level = level;
    }

    public void SetLevel(int newLevel)
    {
        level = newLevel;
        if (onChanged != null)
        {
            onChanged(this);
        }
    }
}
