using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The goods the social network sells, by item id; an asset in Resources when the build has one.
/// </summary>
public class GoodsDB : ScriptableObject
{
    private static GoodsDB _instance;

    public List<OfflineGoodsDBItemInfo> items = new List<OfflineGoodsDBItemInfo>();

    public static GoodsDB Instance
    {
        get { return _instance ?? (_instance = Resources.Load<GoodsDB>("GoodsDB") ?? CreateInstance<GoodsDB>()); }
    }

    public GoodsDBItemInfo GetByItemId(string itemId)
    {
        return items.Find(x => x.item == itemId);
    }
}
