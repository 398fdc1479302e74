/*
 * Serializable goods entry adding an item string and an integer price to GoodsDBItemInfo.
 */
using System;


[Serializable]
public class MobileGoodsDBItemInfo : GoodsDBItemInfo
{
    public string item;
    public int price;
}
