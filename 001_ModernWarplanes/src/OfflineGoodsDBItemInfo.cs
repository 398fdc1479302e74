using System;

/// <summary>
/// Serializable price entry keyed by item name, for offline play.
/// </summary>
[Serializable]
public class OfflineGoodsDBItemInfo : GoodsDBItemInfo
{
    public string item;
    public int price;
}
