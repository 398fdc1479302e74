/*
 * Serializable goods entry adding a code string and an integer price to GoodsDBItemInfo.
 */
using System;

[Serializable]
public class ODKGoodsDBItemInfo : GoodsDBItemInfo
{
    public string code;
    public int price;
}
