/*
 * Serializable goods entry that adds item, price and a currency flag to GoodsDBItemInfo.
 */
using UnityEngine;

[System.Serializable]
public class VKGoodsDBItemInfo : GoodsDBItemInfo
{
    public string item;
    public int price;
    public bool currency;
}
