using System;


/// <summary>
/// Serializable price entry keyed by item name.
/// </summary>
[Serializable]
public class MobileGoodsDBItemInfo
{
    public string item;
    public int price;
}
